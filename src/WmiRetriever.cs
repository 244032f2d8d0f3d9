/*
 * Reads WMI class information: ObtainMetadata fetches the metadata object for one named class and
 * reports failure through a bool and error text instead of throwing, while RetrieveAllClasses
 * gathers every class name from a meta_class query and returns them sorted. The window fills its
 * class list from the names and checks each selected class with ObtainMetadata before generating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using LinqToWmi.ProtoGenerator;

namespace ClassGeneratorGUI
{
    public class WmiRetriever
    {
        /// <summary>
        /// Checks only whether metadata can be read, discarding the object itself.
        /// </summary>
        public bool ObtainMetadata(string wmiClass, out string errorDescription)
        {
            ManagementObject mo;
            return ObtainMetadata(wmiClass, out mo, out errorDescription);
        }

        /// <summary>
        /// Returns true only when a non-null metadata object was obtained; any exception, or a null
        /// result, yields false with the reason in errorDescription and metaInfo left null.
        /// </summary>
        public bool ObtainMetadata(string wmiClass, out ManagementObject metaInfo, out string errorDescription)
        {
            // Initialize some variables, such
            // as the ManagementObject to be returned
            metaInfo = null;
            WmiMetaInformation wmiMetaInfo = null;
            errorDescription = string.Empty;

            try
            {
                wmiMetaInfo = new WmiMetaInformation();
                metaInfo = wmiMetaInfo.GetMetaInformation(wmiClass);
            }
            catch (ManagementException e)
            {
                errorDescription = string.Format("Error retrieving WMI information: {0}", e.Message);
                return false;
            }
            catch (Exception ex)
            {
                errorDescription = string.Format("Error retrieving WMI information: {0}", ex.Message);
                return false;
            }

            if (metaInfo == null)
            {
                errorDescription = "Unable to retrieve metadata information for class " + wmiClass;
                return false;
            }

            return true;
        }

        public IEnumerable<string> RetrieveAllClasses()
        {
            ObservableCollection<string> collection = new ObservableCollection<string>();

            // Any failure in the query or while reading names is rethrown as a plain Exception
            // carrying the original message, so callers see a single exception type.
            try
            {
                using ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from meta_class");
                using ManagementObjectCollection classes = mos.Get();

                foreach (ManagementClass wmiClass in classes)
                {
                    using (wmiClass)
                    {
                        collection.Add(wmiClass["__CLASS"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to populate WMI classes due to exception " + ex.Message);
            }

            // The sort is deferred until enumeration, but the names were already collected inside
            // the try, so WMI errors surface there rather than in the caller's loop.
            return from c in collection
                    orderby c
                    select c;
        }

        public IEnumerable<string> RetrieveAllClassesOld()
        {
            ObservableCollection<string> collection = new ObservableCollection<string>();

            //step 1: create a ManagementScope and the ManagementPath root
            ManagementScope scope = new ManagementScope();
            ManagementPath path = new ManagementPath(@"\\localhost\root\CIMV2");

            //step 2: Create a ManagementClass for the root path
            using ManagementClass wmiClass = new ManagementClass(path);

            EnumerationOptions enumOpt = new EnumerationOptions();
            // Shallow enumeration returns only the namespace's top-level classes, so classes
            // derived from them are left out; unlike RetrieveAllClasses, errors here are not
            // caught.
            enumOpt.EnumerateDeep = false;

            //step 3: Invoke GetSubClasses method with shallow enumeration
            using ManagementObjectCollection subclasses = wmiClass.GetSubclasses(enumOpt);

            foreach (ManagementObject objMgtClass in subclasses)
            {
                using (objMgtClass)
                {
                    collection.Add(System.Convert.ToString(objMgtClass["__Class"]));
                }
            }

            return from c in collection
                    orderby c
                    select c;
        }


    }
}
