/*
 * Identifies a job's page by value: equality and hashing use both fields, and ToUrlString renders
 * them as query parameters.
 */
namespace Control.ViewModel
{
    /// <summary>A page of a job: the job's Id and the page's number, as the control service's commands name it.</summary>
    public class PageId
    {
        public uint jobId;
        public int pageNo;

        public PageId(uint jobId, int pageNo)
        {
            this.jobId = jobId;
            this.pageNo = pageNo;
        }

        public string ToUrlString()
        {
            return "JobId=" + Job.IdToString(jobId) + "&Page=" + pageNo;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PageId;
            return other != null && other.jobId == jobId && other.pageNo == pageNo;
        }

        public override int GetHashCode()
        {
            // For example, jobId 3 and page 2 give 3 * 397 = 1191, then 1191 ^ 2 = 1189.
            return (int)jobId * 397 ^ pageNo;
        }

        public static bool operator ==(PageId left, PageId right)
        {
            // The static object.Equals treats two nulls as equal and one null as unequal before it
            // calls the override.
            return Equals(left, right);
        }

        public static bool operator !=(PageId left, PageId right)
        {
            return !Equals(left, right);
        }
    }
}
