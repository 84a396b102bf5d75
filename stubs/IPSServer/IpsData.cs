// Stand-in for the IPS web server, which is not available.
// The server's data file: its users and its customer -> plant -> unit -> equipment tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace IPSServer
{
    public class IpsUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// One entry of a list the app shows (customer, plant, unit or equipment). Only Id and Name
    /// are sent; the children stay on the server.
    /// </summary>
    public class IpsItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class IpsEquipment : IpsItem
    {
    }

    public class IpsUnit : IpsItem
    {
        public List<IpsEquipment> Equipment { get; set; } = new List<IpsEquipment>();
    }

    public class IpsPlant : IpsItem
    {
        public List<IpsUnit> Units { get; set; } = new List<IpsUnit>();
    }

    public class IpsCustomer : IpsItem
    {
        public List<IpsPlant> Plants { get; set; } = new List<IpsPlant>();
    }

    public class IpsData
    {
        private static readonly JsonSerializerOptions _readOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };

        public List<IpsUser> Users { get; set; } = new List<IpsUser>();
        public List<IpsCustomer> Customers { get; set; } = new List<IpsCustomer>();

        /// <summary>
        /// Reads and checks the file. Ids become folder names of the uploads and reach the app's
        /// ItemVO, so each must be a plain, non-empty name other than "SELECT", unique among its
        /// siblings.
        /// </summary>
        public static IpsData Load(string path)
        {
            var data = JsonSerializer.Deserialize<IpsData>(File.ReadAllText(path), _readOptions) ?? new IpsData();
            data.Users = data.Users ?? new List<IpsUser>();
            data.Customers = data.Customers ?? new List<IpsCustomer>();
            CheckItems(data.Customers, "customers");
            foreach (var customer in data.Customers)
            {
                customer.Plants = customer.Plants ?? new List<IpsPlant>();
                CheckItems(customer.Plants, "plants of " + customer.Id);
                foreach (var plant in customer.Plants)
                {
                    plant.Units = plant.Units ?? new List<IpsUnit>();
                    CheckItems(plant.Units, "units of " + plant.Id);
                    foreach (var unit in plant.Units)
                    {
                        unit.Equipment = unit.Equipment ?? new List<IpsEquipment>();
                        CheckItems(unit.Equipment, "equipment of " + unit.Id);
                    }
                }
            }
            return data;
        }

        public bool IsUser(string userName, string password)
        {
            return Users.Any(user => string.Equals(user.UserName, userName, StringComparison.Ordinal)
                && string.Equals(user.Password, password, StringComparison.Ordinal));
        }

        public static T Find<T>(IEnumerable<T> items, string id) where T : IpsItem
        {
            return items?.FirstOrDefault(item => string.Equals(item.Id, id, StringComparison.Ordinal));
        }

        /// <summary>
        /// The wire shape of a list: exactly Id and Name, whatever the item's type.
        /// </summary>
        public static List<IpsItem> ToList(IEnumerable<IpsItem> items)
        {
            return items.Select(item => new IpsItem { Id = item.Id, Name = item.Name }).ToList();
        }

        private static void CheckItems(IEnumerable<IpsItem> items, string where)
        {
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var item in items)
            {
                var id = item.Id;
                if (string.IsNullOrWhiteSpace(id) || id == "SELECT" || id == "." || id == ".."
                    || id.IndexOfAny(new[] { '/', '\\' }) >= 0 || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    throw new InvalidDataException("bad id '" + id + "' in " + where);
                }
                if (!seen.Add(id))
                {
                    throw new InvalidDataException("duplicate id '" + id + "' in " + where);
                }
            }
        }
    }
}
