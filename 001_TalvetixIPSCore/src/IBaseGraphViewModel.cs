/*
 * Graph view model contract exposing data, configuration and an MvvmCross share command that takes
 * a string.
 */
using Talvetix.IPS.Core.Graph;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core
{
    public interface IBaseGraphViewModel
    {
        GraphDataSet GraphDataSet { get; set; }
        GraphConfiguration Configuration { get; set; }
        MvxCommand<string> ShareGraphCommand { get; }
    }
}
