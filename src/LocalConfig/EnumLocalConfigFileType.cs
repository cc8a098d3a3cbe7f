/*
 * Names the two local configuration file formats, XML and INI.
 */
namespace EVDANO.Common.LocalConfig
{
    public enum EnumLocalConfigFileType
    {
        XML,
        INI
    }
}
