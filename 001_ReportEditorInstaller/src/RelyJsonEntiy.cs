/*
 * Plain property holders for a version string plus a list of entries, each giving a download URL,
 * file name and description.
 */
using System.Collections.Generic;

namespace ReportEditorInstaller
{
    public class RelyJsonEntiy
    {
        public string Version { get; set; }
        public List<RelyEntity> Data { get; set; }
    }

    public class RelyEntity
    {
        public string downloadUrl { get; set; }
        public string fileName { get; set; }
        public string desc { get; set; }
    }
}
