// TEMPORARY: throwaway until helper files arrive
namespace Core {
public class CategoryLocAttribute : System.Attribute { public CategoryLocAttribute(params object[] a){} }
public class PropertyOrderAttribute : System.Attribute { public PropertyOrderAttribute(params object[] a){} }
public class GroupPropertyOrderAttribute : System.Attribute { public GroupPropertyOrderAttribute(params object[] a){} }
public class LocalizedDescriptionAttribute : System.Attribute { public LocalizedDescriptionAttribute(params object[] a){} }
public class DynamicPropertyFilterAttribute : System.Attribute { public DynamicPropertyFilterAttribute(params object[] a){} }
public class DynamicReadonlyPropertyFilterAttribute : System.Attribute { public DynamicReadonlyPropertyFilterAttribute(params object[] a){} }
public class DynamicPropertyByViewmodeAttribute : System.Attribute { public DynamicPropertyByViewmodeAttribute(params object[] a){} }
public class ManagmentItemIndicationTypeAttribute : System.Attribute { public ManagmentItemIndicationTypeAttribute(params object[] a){} }
public class ActiveModeConverter : System.ComponentModel.TypeConverter {}
public class BoolTextConverter : System.ComponentModel.TypeConverter {}
public class DebugRelayTypeConverter : System.ComponentModel.TypeConverter {}
public class DelayConvertor : System.ComponentModel.TypeConverter {}
public class DelayDurationConverter : System.ComponentModel.TypeConverter {}
public class GuardOnConvertor : System.ComponentModel.TypeConverter {}
public class LRTextSwitcherConverter : System.ComponentModel.TypeConverter {}
public class LimitDurationConverter : System.ComponentModel.TypeConverter {}
public class LinkedListConverter : System.ComponentModel.TypeConverter {}
public class NormalModeConverter : System.ComponentModel.TypeConverter {}
public class PasswordTypeWithoutAccessBooleanReserveConverter : System.ComponentModel.TypeConverter {}
public class PasswordTypeWithoutAccessNoChangeBooleanConverter : System.ComponentModel.TypeConverter {}
public class RelayTypeConverter : System.ComponentModel.TypeConverter {}
public class TimeDurationConverter : System.ComponentModel.TypeConverter {}
public class UserTypeInformationalConverter : System.ComponentModel.TypeConverter {}
public class ControlFreqTypeConverterSegment : System.ComponentModel.TypeConverter {}
public class ControlFreqTypeConverterSegmentController : System.ComponentModel.TypeConverter {}
public class BaseIntToStringConverter : System.ComponentModel.TypeConverter { protected System.Collections.Generic.Dictionary<int,string> modes = new System.Collections.Generic.Dictionary<int,string>(); public virtual void FillModes(){} }
public class attenstionEditor : System.Drawing.Design.UITypeEditor {}
public class Strings {}
public enum DisrepairType { None }
}