/*
 * Declares three input modes whose type conversions go through EnumDescriptionTypeConverter.
 */
using ServerManagerTool.Lib.ViewModel;
using System.ComponentModel;

namespace ServerManagerTool
{

    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum InputMode
    {
        Command,
        Global,
        Broadcast
    }
}
