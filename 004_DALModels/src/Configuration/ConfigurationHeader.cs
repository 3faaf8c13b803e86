/*
 * Holds a configuration header: a presence mark set at construction, size, template checksum and
 * count fields, and a template array that starts empty.
 */
namespace DAL.Models.Configuration;

public class ConfigurationHeader
{
    public ConfigurationHeader(ushort pressenseMark)
    {
        PressenseMark = pressenseMark;
        Templates = [];
    }

    public ushort PressenseMark { get; set; }
    public ushort Size { get; set; }
    public ushort TemplatesCrcSumm { get; set; }
    public ushort NumOfTemplates { get; set; }

    public TemplateConfig[] Templates { get; set; }
}
