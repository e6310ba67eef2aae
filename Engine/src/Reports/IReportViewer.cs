using System.Collections.Generic;
using Microsoft.Reporting.WinForms;


namespace Engine.Reports
{
    /// <summary>
    /// Callers supply only the report path, its data sources and a window caption.
    /// </summary>
    public interface IReportViewer
    {
        /// <summary> 
        /// Метод для предварительного просмотра и печати отчетов
        /// </summary> 
        /// <param name="reportPath">Путь к отчёту.</param>
        /// <param name="reportDataSources">Источники данных отчёта.</param> 
        /// <param name="formCaption">Имя окна отчёта.</param> 
        void PreviewReport(string reportPath, ICollection<ReportDataSource> reportDataSources, string formCaption);
    }
}
