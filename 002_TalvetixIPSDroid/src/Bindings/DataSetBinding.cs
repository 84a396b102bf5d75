/*
 * One-way binding that passes each GraphDataSet from the view model to the IPSGraph target's
 * GraphDataSet property. Nothing flows back to the source.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using Talvetix.IPS.Droid.Widgets;
using Talvetix.IPS.Core.Graph;

namespace Talvetix.IPS.Droid.Bindings
{
    public class DataSetBinding : MvxAndroidTargetBinding
    {
        private IPSGraph MyIPSGraph
        { get { return (IPSGraph)Target; } }

        public DataSetBinding(IPSGraph graph) : base(graph) { }

        protected override void SetValueImpl(object target, object value)
        {
            // The cast throws if the source property supplies a value of any other type.
            MyIPSGraph.GraphDataSet = (GraphDataSet) value;
        }

        public override Type TargetType
        {
            get { return typeof(GraphDataSet); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }
    }
}
