using System;
using System.Reflection;
using System.Runtime.InteropServices;

// Информация об этой сборке предоставляется следующим набором атрибутов. Измените
// значения этих атрибутов, чтобы изменить информацию, связанную со сборкой.

[assembly: AssemblyTitle("Telvanor.GUI.Management")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Telvanor.GUI.Management")]
[assembly: AssemblyCopyright("Copyright ©  2007")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Параметр ComVisible со значением FALSE делает типы в сборке невидимыми 
// для COM-компонентов.  Если требуется обратиться к типу в этой сборке через 
// COM, для искомого типа необходимо задать атрибуту ComVisible значение TRUE.
[assembly: ComVisible(false)]

// Следующий GUID служит для идентификации библиотеки типов, если этот проект будет видимым для COM-объектов
[assembly: Guid("bee56405-9de1-43b4-acaa-be0672ca3734")]

// Данные о версии сборки состоят из следующих четырех значений:
//
//      Основной номер версии
//      Дополнительный номер версии 
//      Номер сборки
//      Редакция
//
[assembly: AssemblyVersion("4.2.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
