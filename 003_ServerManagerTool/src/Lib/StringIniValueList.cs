using System.Collections.Generic;

namespace ServerManagerTool.Lib
{
    /// <summary>
    /// A list of string values of a profile, such as the admin player ids.
    /// </summary>
    public class StringIniValueList : List<string>
    {
        public IEnumerable<string> ToEnumerable()
        {
            return this;
        }
    }
}
