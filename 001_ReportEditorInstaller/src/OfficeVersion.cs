/*
 * Office versions the installer tells apart, plus a value for none installed.
 */
namespace ReportEditorInstaller
{
    enum OfficeVersion
    {
        VersionNone,//没有安装
        Version2016,
        Version2013,
        Version2010
    }
}
