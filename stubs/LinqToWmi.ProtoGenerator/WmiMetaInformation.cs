// Stand-in for the LinqToWmi.ProtoGenerator library, which no registry serves: reads the definition
// of a WMI class.
using System.Management;

namespace LinqToWmi.ProtoGenerator
{
    public class WmiMetaInformation
    {
        /// <summary>
        /// Returns the definition of the class in the default namespace; an unknown class throws
        /// ManagementException.
        /// </summary>
        public ManagementObject GetMetaInformation(string className)
        {
            ManagementClass metaInfo = new ManagementClass(new ManagementPath(className));
            metaInfo.Get();

            return metaInfo;
        }
    }
}
