using System.Collections.Generic;

namespace Engine
{
	/// <summary>
	/// Таблица строк, на которые ссылается код Engine через StringTable.Get(id).
	/// Каждое значение выбрано по месту использования: строка формата с теми местами подстановки,
	/// что заполняют аргументы вызова; ключ локализации (при отсутствии перевода LocString.KeyToString
	/// возвращает сам ключ, поэтому ключ — читаемое сообщение); имя ресурса, XML-элемента, параметра настроек;
	/// GUID команды.
	/// </summary>
	internal static class StringTable
	{
		/// <summary>
		/// The collection initializer calls Add. A duplicate id would throw while the type
		/// initializes, and every later StringTable access would then fail with
		/// TypeInitializationException. Ids must stay unique across all sections.
		/// </summary>
		private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
		{
			// ---------- Properties/Resources.Designer.cs: имя ресурсов и имена картинок (= имена свойств) ----------
			{ 1571041264, "Engine.Properties.Resources" }, // Resources.Designer.cs: базовое имя ResourceManager
			{ 1571041198, "Action_Add" }, // Resources.Designer.cs
			{ 1571041213, "Action_Add2" }, // Resources.Designer.cs
			{ 1571041163, "Action_Addres" }, // Resources.Designer.cs
			{ 1571041175, "Action_Command" }, // Resources.Designer.cs
			{ 1571041122, "Action_Configure" }, // Resources.Designer.cs
			{ 1571041099, "Action_Delete" }, // Resources.Designer.cs
			{ 1571059586, "Action_Delete2" }, // Resources.Designer.cs
			{ 1571045819, "Action_Programm" }, // Resources.Designer.cs
			{ 1571041111, "Action_Rename" }, // Resources.Designer.cs
			{ 1571048445, "ActionBuildSegment" }, // Resources.Designer.cs
			{ 1571048276, "ActionClear" }, // Resources.Designer.cs
			{ 1571057773, "ActionReadDescriptors" }, // Resources.Designer.cs
			{ 1571057777, "ActionReadMemory" }, // Resources.Designer.cs
			{ 1571057703, "ActionReinitialize" }, // Resources.Designer.cs
			{ 1571059276, "ActionWriteDescriptors" }, // Resources.Designer.cs
			{ 1571059247, "ActionWriteMemory" }, // Resources.Designer.cs
			{ 1571058006, "AllRelaysOff" }, // Resources.Designer.cs
			{ 1571057955, "AllRelaysOn" }, // Resources.Designer.cs
			{ 1571046220, "Apply" }, // Resources.Designer.cs
			{ 1571041059, "Arrow_left_blue" }, // Resources.Designer.cs
			{ 1571041037, "Arrow_rigth_blue" }, // Resources.Designer.cs
			{ 1571046080, "AuthOff" }, // Resources.Designer.cs
			{ 1571046098, "AuthOn" }, // Resources.Designer.cs
			{ 1571041046, "BypassOn" }, // Resources.Designer.cs
			{ 1571048221, "ClearAddres" }, // Resources.Designer.cs
			{ 1571059445, "Clock_refresh" }, // Resources.Designer.cs
			{ 1571040999, "Detailed" }, // Resources.Designer.cs
			{ 1571041016, "Find_down" }, // Resources.Designer.cs
			{ 1571040968, "Find_up" }, // Resources.Designer.cs
			{ 1571048725, "GrayGreenRange" }, // Resources.Designer.cs
			{ 1571048709, "GrayRange" }, // Resources.Designer.cs
			{ 1571052840, "GreenIndicator" }, // Resources.Designer.cs
			{ 1571048651, "GreenRange" }, // Resources.Designer.cs
			{ 1571052879, "GreyIndicator" }, // Resources.Designer.cs
			{ 1571048974, "hwuser" }, // Resources.Designer.cs
			{ 1571048864, "hwusergroup" }, // Resources.Designer.cs
			{ 1571045937, "Import" }, // Resources.Designer.cs
			{ 1571048672, "LightGrayRange" }, // Resources.Designer.cs
			{ 1571040986, "LogoSplash" }, // Resources.Designer.cs
			{ 1571040937, "Open" }, // Resources.Designer.cs
			{ 1571040958, "OpenMusic" }, // Resources.Designer.cs
			{ 1571040910, "PlaySound" }, // Resources.Designer.cs
			{ 1571040926, "Plus" }, // Resources.Designer.cs
			{ 1571057754, "ReadSettings" }, // Resources.Designer.cs
			{ 1571052891, "RedIndicator" }, // Resources.Designer.cs
			{ 1571059425, "Reset" }, // Resources.Designer.cs
			{ 1571040915, "search" }, // Resources.Designer.cs
			{ 1571040870, "Segments" }, // Resources.Designer.cs
			{ 1571053560, "SetAddres" }, // Resources.Designer.cs
			{ 1571040887, "StopSound" }, // Resources.Designer.cs
			{ 1571049091, "SysUserGroup" }, // Resources.Designer.cs
			{ 1571048831, "Wink" }, // Resources.Designer.cs

			// ---------- Commands/Reports/IdGenerator.cs: имена XML-элементов и атрибутов отчёта ----------
			{ 1571049258, "tree" }, // IdGenerator.cs: корневой элемент
			{ 1571049275, "id" }, // IdGenerator.cs: атрибут корня (текущий id)
			{ 1571049229, "node" }, // IdGenerator.cs: элемент узла
			{ 1571049247, "adr" }, // IdGenerator.cs: атрибут GUID узла
			{ 1571049238, "parent" }, // IdGenerator.cs: атрибут GUID родителя
			{ 1571049191, "type" }, // IdGenerator.cs: атрибут типа
			{ 1571049208, "icon" }, // IdGenerator.cs: атрибут значка
			{ 1571049162, "text" }, // IdGenerator.cs: атрибут текста

			// ---------- Utils/TextGenerators/*.cs: форматы имён узлов (описание отделяется двумя пробелами, как в TextDecorator) ----------
			{ 1571078706, "{0}-{1}" }, // FirstAddress/FirstKey/StaticNumber/StaticFirstKey/EventTextDecorator.cs: 2 арг.
			{ 1571078694, "{0}-{1}  {2}" }, // FirstAddress/FirstKey/StaticNumber/StaticFirstKeyDecorator.cs: 3 арг.
			{ 1571078575, "{0}" }, // OnlyKeyDecorator.cs: 1 арг.
			{ 1571078678, "{0}  {1}" }, // OnlyKeyDecorator.cs, EventTextDecorator.cs: имя + пользовательское имя
			{ 1571078660, "{1}-{0}" }, // EventTextDecorator.cs: (адрес, ключ) -> "ключ-адрес"; (ключ, номер) -> "номер-ключ"
			{ 1571078630, "Сист.пользователь" }, // EventTextDecorator.cs: ключ (KeyToString) пользователя системной группы
			{ 1571078565, "{0:d2}-{1}-{2}-{3:d2}.{4}" }, // SortedTextDecorator.cs: StreletcSensor, 5 арг.
			{ 1571078533, "{0:d2}-{1}-{2}-{3:d2}.{4}  {5}" }, // SortedTextDecorator.cs: StreletcSensor, 6 арг.
			{ 1571078527, "{0:d2}-{1}-{2}-{3:d2}.{4}.{5}-{6}" }, // SortedTextDecorator.cs: StreletcTrail, 7 арг.
			{ 1571078485, "ШС" }, // SortedTextDecorator.cs: ключ (KeyToString) обозначения шлейфа в имени (в TextDecorator то же место — "NodeTextGenerator_000023")
			{ 1571078458, "{0:d2}-{1}-{2}-{3:d2}.{4}.{5}-{6}  {7}" }, // SortedTextDecorator.cs: StreletcTrail, 8 арг.
			{ 1571078378, "{0:d2}-{1}-{2}.{3}" }, // SortedTextDecorator.cs: Bshes8/BR3/StartTrail/BSLChild, 4 арг.
			{ 1571078384, "{0:d2}-{1}-{2}.{3}  {4}" }, // SortedTextDecorator.cs: Bshes8/BR3/StartTrail/BSLChild, 5 арг.
			{ 1571078352, "{0:d2}-{1}.{2}-{3}" }, // SortedTextDecorator.cs: StreletcExpander/Router, 4 арг.
			{ 1571078327, "{0:d2}-{1}.{2}-{3}  {4}" }, // SortedTextDecorator.cs: StreletcExpander/Router, 5 арг.
			{ 1571078296, "{0:d2}-{1}.{2}:{3:d2}-{4}" }, // SortedTextDecorator.cs: RropTrail, 5 арг.
			{ 1571078270, "{0:d2}-{1}.{2}:{3:d2}-{4}  {5}" }, // SortedTextDecorator.cs: RropTrail, 6 арг.

			// ---------- BaseConfigThread.cs ----------
			{ 1571050121, "{0} пакетов/с" }, // BaseConfigThread.cs: скорость обмена, 1 арг.
			{ 1571050108, "Сегмент_version{0}" }, // BaseConfigThread.cs: версия программатора сегмента ("<ключ>_version<N>", ключ сегмента "Сегмент")
			{ 1571050051, "Не найден программатор сегмента для версии {0}" }, // BaseConfigThread.cs: log, 1 арг.
			{ 1571050008, "Не удалось определить версию ПО устройства {0} с адресом {1}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571049825, "Устройство {0} не отвечает: не удалось определить версию ПО" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571049799, "В устройстве {0} нет рабочей программы (версия ПО 255)" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571049780, "Не найден программатор для типа {0} версии {1}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571049637, "Ошибка смены домена устройства {0}: адрес {1}, новый адрес {2}" }, // BaseConfigThread.cs: log, 3 арг.
			{ 1571049496, "Не удалось сменить домен устройства {0}" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571051514, "Ошибка назначения адреса {1} устройству {0}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571051377, "Не удалось назначить адрес устройству {0}" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571051347, "Не удалось перезапустить приёмопередатчик устройства {0}" }, // BaseConfigThread.cs, ConfigLoader.cs: ключ, 1 арг.
			{ 1571051317, "Не удалось получить логический адрес устройства {0} с адресом {1}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571051230, "Не удалось получить логический адрес устройства {0} ({1})" }, // BaseConfigThread.cs: ключ, 2 арг.
			{ 1571051168, "Устройство не поддерживает шифрование: версия приёмопередатчика {0}, версия ПО {1}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571051069, "Устройство {0} не поддерживает шифрование" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571051008, "Ошибка смены ключа шифрования устройства {0} с адресом {1}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571050891, "Не удалось сменить ключ шифрования устройства {0}" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571050861, "Не удалось перезапустить устройство {0}" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571050831, "Не удалось получить логический адрес устройства {0}" }, // BaseConfigThread.cs: ключ, 1 арг.
			{ 1571050798, "Ошибка чтения контрольной суммы устройства {0}" }, // BaseConfigThread.cs: log, 1 арг.
			{ 1571050751, "Ошибка чтения блоков контрольных сумм устройства {0}" }, // BaseConfigThread.cs: log, 1 арг.
			{ 1571050680, "Очистка памяти устройства" }, // BaseConfigThread.cs: ключ, без арг.
			{ 1571050653, "Ошибка подготовки конфигурации устройства {0}" }, // BaseConfigThread.cs, ConfigLoader.cs: ключ, 1 арг.
			{ 1571050594, "Запись очищенной памяти устройства" }, // BaseConfigThread.cs: ключ, без арг.
			{ 1571050567, "Ошибка очистки памяти устройства {0} с адресом {1}" }, // BaseConfigThread.cs: log, 2 арг.
			{ 1571052520, "Не удалось очистить память устройства" }, // BaseConfigThread.cs: ключ, без арг.
			{ 1571052493, "Ошибка записи конфигурации в устройство {0}" }, // BaseConfigThread.cs: log, 1 арг.
			{ 1571052434, "Ошибка записи контрольных сумм блоков в устройство {0}" }, // BaseConfigThread.cs: log, 1 арг.
			{ 1571052345, "Ошибка записи общей контрольной суммы в устройство {0}" }, // BaseConfigThread.cs: log, 1 арг.
			{ 1571052236, "По адресу устройства {0} найдено устройство другого типа: {1}" }, // BaseConfigThread.cs: ключ, 2 арг.
			{ 1571052207, "{0}_version{1}" }, // BaseConfigThread.cs: версия программатора, как в DevFactory.GetProgrammer
			{ 1571052218, "Этап: {0} ({1}%)" }, // BaseConfigThread.cs: log общего хода, 2 арг.
			{ 1571052145, "Шаг: {0}" }, // BaseConfigThread.cs: log текущего шага, 1 арг.
			{ 1571052074, "Чтение памяти устройства" }, // BaseConfigThread.cs: ключ, без арг.
			{ 1571052044, "Запись памяти устройства" }, // BaseConfigThread.cs: ключ, без арг.
			{ 1571052056, "Заполнение памяти устройства" }, // BaseConfigThread.cs: ключ, без арг.
			{ 1571052026, "Заполнение памяти устройства: блок {0} из {1}" }, // BaseConfigThread.cs: ключ, 2 арг.

			// ---------- ConfigLoader.cs ----------
			{ 1571059255, "Создание потока загрузки конфигурации в устройство {0}" }, // ConfigLoader.cs: log, 1 арг.
			{ 1571060609, "Поток загрузки конфигурации запущен" }, // ConfigLoader.cs: log, без арг.
			{ 1571060564, "Подготовка к загрузке конфигурации" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571060538, "Назначение адреса устройству {0}" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571060480, "Определение программатора для устройства {0}" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571060454, "Для загрузки устройства {0} требуется версия ПО контроллера сегмента не ниже {1}" }, // ConfigLoader.cs: ключ, 2 арг.
			{ 1571060428, "Контрольная сумма конфигурации в контроллере сегмента не совпадает с проектом. Продолжить загрузку?" }, // ConfigLoader.cs: ключ, текст вопроса
			{ 1571060435, "Предупреждение" }, // ConfigLoader.cs: ключ, заголовок вопроса
			{ 1571060409, "Загрузка отменена пользователем: контрольная сумма конфигурации не совпадает" }, // ConfigLoader.cs: log, без арг.
			{ 1571060228, "Загрузка конфигурации отменена" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571060202, "Подготовка конфигурации" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571060208, "5FD22C1B-6EA5-4386-BA18-C7BD865A8526" }, // ConfigLoader.cs: GUID команды StopDeviceStateReader (остановить опрос КС перед сменой шифрования)
			{ 1571060133, "Запись конфигурации" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571060108, "Ошибка записи конфигурации в устройство {0}" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571060114, "Смена ключа шифрования устройства {0}" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571060088, "Не удалось перевести устройство {0} в режим программирования" }, // ConfigLoader.cs: ключ для log.Error, 1 арг.
			{ 1571060063, "Ошибка записи настроек в устройство {0} c адресом {1}" }, // ConfigLoader.cs: log, 2 арг.
			{ 1571059918, "ReadWriteDescriptions" }, // ConfigLoader.cs: параметр настроек (как в GarmeNex)
			{ 1571059922, "Ошибка записи описателей в контроллер сегмента" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571059896, "Не удалось привязать устройство {0} к туннелю" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571059870, "Ошибка записи события об окончании программирования устройства {0}" }, // ConfigLoader.cs: log, 1 арг.
			{ 1571059735, "Ошибка записи события об окончании программирования" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061757, "Ошибка сброса виртуальных разделов устройства {0}" }, // ConfigLoader.cs: log, 1 арг.
			{ 1571061656, "Не удалось сбросить виртуальные разделы" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061630, "Перезапуск устройства" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061572, "Ошибка перезапуска устройства {0}" }, // ConfigLoader.cs: log, 1 арг.
			{ 1571058797, "Устройство не ответило после перезапуска" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061529, "Конфигурация загружена в устройство {0}" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571061503, "Загрузка конфигурации завершилась ошибкой" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061445, "Процесс программирования был остановлен." }, // ConfigLoader.cs: log, без арг.
			{ 1571061358, "Процесс программирования завершился с исключением." }, // ConfigLoader.cs: log с исключением
			{ 1571061253, "Перезапуск устройства {0}" }, // ConfigLoader.cs: ключ, 1 арг.
			{ 1571061227, "Программатор сегмента не поддерживает запись описателей" }, // ConfigLoader.cs: ключ для log.Error, без арг.
			{ 1571061194, "Запись описателей устройств" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061201, "Запись описателей разделов" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061176, "Запись описателей групп разделов" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061151, "Запись описателей групп реле" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061094, "Запись описателей пользователей" }, // ConfigLoader.cs: ключ, без арг.
			{ 1571061069, "Запись описателей групп пользователей" }, // ConfigLoader.cs: ключ, без арг.
		};

		public static string Get(int id)
		{
			// Lookup is by exact integer key. There is no fallback to a default string.
			string value;
			if (strings.TryGetValue(id, out value))
				return value;
			// An unknown id fails immediately with KeyNotFoundException naming the id, instead of
			// returning null or an empty string that would surface later as a blank message.
			throw new KeyNotFoundException("Нет строки с идентификатором " + id + " в таблице Engine.StringTable");
		}
	}
}

namespace Commands.Reports
{
	/// <summary>
	/// IdGenerator лежит в пространстве имён Commands.Reports, вне Engine: та же таблица под тем же именем.
	/// </summary>
	internal static class StringTable
	{
		public static string Get(int id)
		{
			// Forwards to Engine.StringTable, so ids resolve to the same entries and missing ids
			// fail with the same exception.
			return global::Engine.StringTable.Get(id);
		}
	}
}
