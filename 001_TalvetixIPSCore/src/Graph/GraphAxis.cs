/*
 * Describes one graph axis: a display label, the name of the data property it binds to, and the
 * line size and type used to draw it. Each constructor fills in the values it is not given, so
 * every instance has a size and a type set.
 */
namespace Talvetix.IPS.Core.Graph
{
    public class GraphAxis
    {
        public GraphAxis()
        {
            LineSize = GraphLineSizeEnum.Medium;
            LineType = GraphLineTypeEnum.LineDots;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one defaults LineSize to Small rather than
        /// Medium.
        /// </summary>
        public GraphAxis(string label, string property)
        {
            Label = label;
            Property = property;
            LineSize = GraphLineSizeEnum.Small;
            LineType = GraphLineTypeEnum.LineDots;
        }

        public GraphAxis(string label, string property, GraphLineSizeEnum lineSize)
        {
            Label = label;
            Property = property;
            LineSize = lineSize;
            LineType = GraphLineTypeEnum.LineDots;
        }

        public GraphAxis(string label, string property, GraphLineSizeEnum lineSize, GraphLineTypeEnum lineType)
        {
            Label = label;
            Property = property;
            LineSize = lineSize;
            LineType = lineType;
        }

        public string Label { get; set; }

        public string Property { get; set; }

        public GraphLineSizeEnum LineSize { get; set; }

        public GraphLineTypeEnum LineType { get; set; }
    }
}
