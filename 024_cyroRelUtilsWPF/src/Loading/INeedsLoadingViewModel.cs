/*
 * A set-only Loading property through which a LoadingViewModel is handed in.
 */
namespace cyroRel.Utils.WPF.Loading
{
    public interface INeedsLoadingViewModel
    {
        LoadingViewModel Loading
        {
            set;
        }
    }
}
