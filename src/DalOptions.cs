/*
 * Holds one data-access option, a flag that starts out true.
 */
namespace CalbeTia.Core
{
    public class DalOptions
    {
        public bool EnableOpsHisotry { get; set; } = true;
    }
}
