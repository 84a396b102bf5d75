/*
 * Id/Name pair for selection lists: ToString shows Name, while equality and hashing look only at
 * Id, so items with equal Ids match whatever their names.
 */
namespace Talvetix.IPS.Core.Models.VO
{
    public class ItemVO : BaseVO
    {
        public const string SELECT = "SELECT";

        public virtual string Id { get; set; }
        public virtual string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}

		public override bool Equals(object obj)
		{
			return obj != null && Id == ((ItemVO)obj).Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
	}
}
