using System.Collections.Generic;

namespace Telvanor.GUI.Management
{
	/// <summary>
	/// Таблица строк, на которые ссылается код Management через StringLookup.Get(id).
	/// Значение выбрано по месту использования: имя элемента управления из дизайнера (одно id
	/// встречается в разных формах с одним и тем же именем), его текст до локализации, имя шрифта,
	/// GUID формы.
	/// </summary>
	internal static class StringLookup
	{
		/// <summary>
		/// A duplicate id in this initializer throws while the type initializes, after which every
		/// Get fails. An id shared by several forms has a single value, so editing it renames the
		/// control in all of them.
		/// </summary>
		private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
		{
			// ---------- Forms/Segments/SegmentsForm.cs ----------
			{ 1286848692, "{5F3C2A8E-7B41-4D6A-9E0C-3A1B8D2F6C47}" }, // SegmentsForm.ID: GUID формы в менеджере форм и в раскладках
			{ 1286848745, "segmentsControl" }, // SegmentsForm: имя SegmentsControl
			{ 1286848759, "SegmentsForm" }, // SegmentsForm: имя формы
			{ 1286848706, "Сегменты" }, // SegmentsForm: заголовок формы
			// ---------- Controls/ManagmentToolBox.cs ----------
			{ 1286850888, "ManagmentToolBox" }, // ManagmentToolBox: имя элемента
			// ---------- Controls/EventPanel/Output.cs ----------
			{ 1286853872, "webBrowser" }, // Output: имя WebBrowser
			{ 1286853826, "Сохранить" }, // Output: кнопка сохранения (до локализации)
			{ 1286853689, "Закрыть" }, // Output: кнопка закрытия (до локализации)
			{ 1286853638, "Output" }, // Output: имя и заголовок формы
			// ---------- Controls/EventPanel/EventPanel.cs (и Output.cs) ----------
			{ 1286856046, "Microsoft Sans Serif" }, // EventPanel: имя шрифта панели и ячеек
			{ 1286856049, "dataGridViewEvents" },
			{ 1286856026, "showSoundConfig" }, // имя и текст панели инструментов
			{ 1286855851, "btnSound" },
			{ 1286855822, "btnColor" },
			{ 1286855825, "Выделять цветом" }, // btnColor / action2: текст до локализации
			{ 1286855928, "btnColorFilter" },
			{ 1286855900, "Легенда" }, // btnColorFilter / action3: текст до локализации
			{ 1286855721, "filtrationOutToolStripButton" },
			{ 1286855689, "Снять фильтры" }, // filtrationOutToolStripButton: текст до локализации
			{ 1286855798, "eventsFromFileToolStripButton" },
			{ 1286855762, "События из файла" }, // eventsFromFileToolStripButton: текст
			{ 1286856597, "tbxIds" },
			{ 1286856695, "" }, // tbxIds: пустой текст
			{ 1286856649, "toolStrip1" }, // healthStatusPanel (EventPanel) и toolStrip (Output): имя и текст
			{ 1286856666, "toolStripButton1" }, // toolStripButton1 (EventPanel) и toolStripButtonSave (Output)
			{ 1286856481, "Прочитать журнал" }, // toolStripButton1: текст и подсказка до локализации
			{ 1286856466, "tsAutoscroll" },
			{ 1286856573, "Автопрокрутка" }, // tsAutoscroll: текст и подсказка до локализации
			{ 1286856356, "toolStripButton2" }, // toolStripButton2 (EventPanel) и toolStripButtonClose (Output)
			{ 1286856371, "Очистить" }, // toolStripButton2: текст до локализации
			{ 1286856424, "toolStripSeparator6" },
			{ 1286856434, "toolStripButton4" }, // имя и текст кнопки экспорта
			{ 1286856409, "Экспорт событий" }, // toolStripButton4: подсказка
			{ 1286856244, "toolStripSeparator5" },
			{ 1286856222, "toolStripProgressBar1" },
			{ 1286856290, "itemCount" },
			{ 1286856306, "Количество записей" }, // itemCount: текст до локализации
			{ 1286853043, "lblFilterStatus" },
			{ 1286853019, "toolStripSeparator3" },
			{ 1286853117, "lblFilterIndicator" },
			{ 1286853064, "Показать все" }, // lblFilterIndicator: текст до локализации
			{ 1286852911, "btnBlink" },
		};

		public static string Get(int id)
		{
			// A missing id throws KeyNotFoundException; it never yields null or an empty string.
			return strings[id];
		}
	}
}
