// Stand-in for Microsoft.Reporting.WinForms (ReportDataSource), written for Telvanor from its callers:
// a named data source (a DataTable, an IEnumerable ...) handed to a report viewer (Engine.Reports.IReportViewer).
namespace Microsoft.Reporting.WinForms
{
    public sealed class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name)
        {
            Name = name;
        }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            // Unlike Microsoft's class, this stub accepts a value of any type.
            Value = dataSourceValue;
        }

        /// <summary>The name of the data set in the report that this source fills.</summary>
        public string Name { get; set; }

        /// <summary>The data: a DataTable, a DataView, an IEnumerable of objects ...</summary>
        public object Value { get; set; }
    }
}
