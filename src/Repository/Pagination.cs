/*
 * Page number and size: PageNum 3 with PageSize 20 skips 40 rows in ApplyPaging.
 */
namespace CalbeTia.Core.Repository
{
    /// <summary>
    /// 分页参数；PageNum从1开始
    /// </summary>
    public class Pagination
    {
        public int PageNum { get; set; }

        public int PageSize { get; set; }
    }
}
