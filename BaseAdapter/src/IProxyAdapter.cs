using System;
using System.Collections.Generic;
using System.ServiceModel;

using Core;

namespace BaseAdapter   
{
    /// <summary> Интерфейс прокси-адаптера, реализует общие методы для адаптеров </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ICallbacks))]
    public interface IProxyAdapter : IDisposable
    {
        /// <summary> метод, выполняет перечисление адаптеров,а именно опредеяет основные данные о них,
        /// такие как (папка в которой находиться, а так же имя)
        /// EnumDevice - вызывается удаленно</summary>
        /// <returns>Список строк вида «Папка;Имя»</returns>        
        [OperationContract]
        List<String> EnumDevice(string urlService);

        /// <summary> получить хэндл порта</summary> 
        IntPtr GetHPort();

        /// <summary> статус открытия порта</summary>
        /// <returns>true - если открыто, false- если нет</returns>
        [OperationContract]
        bool IsOpen();

        /// <summary> открытие адаптера </summary>
        /// <param name="name">имя адаптера</param>       
        [OperationContract]
        void Open(string urlService, string name);

        /// <summary> открытие адаптера c указанием NID</summary> 
        [OperationContract]
        void OpenWithAddress(string urlService, string name, Guid nodeGuid);

        /// <summary> удалить связь с интерфейсом делегата callback</summary> 
        [OperationContract]
        void Close();

        /// <summary> связать интерфейс делегата с интерфейсом IProxyAdapter </summary> 
        void SetDelegate(FindDeviceDelegate findDelegate);

        /// <summary> открытие порта</summary>
        /// <returns>true - если открыто, false- если нет</returns>       
        [OperationContract]
        bool Subscribe();

        /// <summary>
        /// Like SetDelegate and GetHPort, this member has no OperationContract attribute, so WCF
        /// leaves it out of the service contract. It can be called only on a local instance of the
        /// implementing class. A client that reaches the adapter through a WCF channel for
        /// IProxyAdapter cannot invoke it on the service, so remote clients get no way to detach a
        /// FindDeviceDelegate over the session.
        /// </summary>
        void DeleteDelegate(FindDeviceDelegate findDelegate);

        /// <summary> закрытие порта</summary>
        /// <returns>true - если закрыто, false- если нет</returns>
        [OperationContract]
        bool Unsubscribe();

        /// <summary> включение быстрого канала с уже известными авторизационными ключами</summary>
        /// <param name="key">массив авторизационных ключей устройства</param>
        /// <param name="setAutMode">true - прописать авторизационные ключи в устройство, для заранее сконфигурированного</param>
        /// <param name="reset">true - сброс устройства</param>
        [OperationContract]
        bool SwitchEncript(IAddres addres, Byte[] key, bool setAutMode, bool reset);

        /// <summary> запрос номера домена </summary>
        /// <param name="addres">адрес адаптера</param>
        /// <param name="index">номер домена: 0, 1, 2, ...</param>
        [OperationContract]
        IAddres QueryDomain(IAddres addres, int index);

        /// <summary> перепись ключа зашифрования</summary>
        /// <param name="destinationAddres">текущий адрес домена</param>
        /// <param name="newAddres">новое значение номера домена</param>
        [OperationContract]
        bool UpdateDomain(IAddres destinationAddres, IAddres newAddres);

        /// <summary> перепись адреса</summary>
        /// <param name="destinationAddres">текущий адрес домена </param>      
        /// <param name="isKsg">true - записать в память УСО, false- записать в память контроллера</param>   
        [OperationContract]
        bool UpdateAddress(IAddres destinationAddres, bool isKsg);

        /// <summary> метод перезаписи адреса </summary>
        /// <param name="destinationAddres">Текущий адрес узла</param>
        /// <param name="index">номер подадреса</param>
        /// <param name="addres">новый адрес</param>
        [OperationContract]
        bool UpdateAddressByIndex(IAddres destinationAddres, int index, int addres);

        /// <summary> разобщение узла в сети</summary>
        /// <param name="destinationAddres">Текущий адрес узла</param>
        [OperationContract]
        bool LeaveDomain(IAddres destinationAddres);

        /// <summary> поиск адаптеров в сети</summary>
        /// <param name="addres">отдельный адрес адаптера(по умолчанию 65535)</param> 
        [OperationContract]
        IAddres FindDevice(IAddres addres);

        /// <summary> переключение режима работы сетей</summary>
        /// <param name="addres">адрес адаптера</param>              
        /// <param name="mode">код режима сети</param>
        /// <param name="state">номер состояния 0, 1, 2, ...</param>
        [OperationContract]
        bool SetNodeMode(IAddres addres, Byte mode, Byte state);

        /// <summary> зарос текущего состояния адаптера</summary>
        /// <param name="addres">запрашиваемый адрес</param>
        /// <returns>heap - объект - не выведен из операциооной памяти</returns>
        [OperationContract]
        BaseMessage QueryStatus(IAddres addres);

        /// <summary> очистка статуса</summary>
        /// <param name="addres">адрес адаптера</param>
        /// <returns>значение успешности</returns>
        [OperationContract]
        bool ClearStatus(IAddres addres);

        /// <summary> получение адреса адаптера</summary>
        [OperationContract]
        IAddres GetAdapterNid();

        /// <summary> получение адреса адаптера - аналог</summary>
        [OperationContract]
        IAddres GetAddress();

        /// <summary> усановки адреса</summary>
        /// <param name="address">адрес который необходимо установить</param>
        [OperationContract]
        void SetAddress(IAddres address);

        /// <summary> метод возвращает уникальное значение адаптера </summary>
        [OperationContract]
        IAddres GetNid(IAddres address);

        /// <summary> получить интерфейс</summary>
        /// <returns>значение интандефикатора адаптера</returns>
        [OperationContract]
        string GetInterfaceName();

        /// <summary> метод получения версии соответствует с константой интерфейса</summary>
        [OperationContract]
        int GetVersion();

        /// <summary> запрос статуса работы устройства </summary> 
        [OperationContract]
        IRetrieveStatus GetStatistics();

        /// <summary> подпись контроллера </summary>
        [OperationContract]
        void Wink(IAddres addres);
 
        /// <summary> выполнение на контроллере горячей перезагрузки</summary>
        /// <param name="addres">адрес устройства</param>
        [OperationContract]
        bool Reset(IAddres addres);

        /// <summary> запись в память контроллера</summary>
        /// <param name="addres">адрес контроллера, в которую следует производить запись</param>
        /// <param name="mode">режим записи:0 — запись в ОЗУ контроллера,1 — запись в ПЗУ контроллера, 2 — запись в ОЗУ подчинённого устройства,3 — запись в ПЗУ подчинённого устройства</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        /// <param name="form">признак формата записи: b0 — “0”- байтовая запись, b0 — “1” — словарная запись данных</param> 
        /// <param name="data">массив данных</param>
        /// <param name="size">размер записываемых данных</param>
        [OperationContract]
        bool WriteMemory(IAddres addres, Byte mode, int offset, Byte form, Byte[] data, int size);

        /// <summary> запись в ПЗУ контроллера</summary>
        /// <param name="addres">адрес контроллера, в которую следует производить запись</param>      
        /// <param name="data">массив данных</param>
        /// <param name="size">размер записываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        bool WriteROM(IAddres addres, Byte[] data, int size, int offset);

        /// <summary> запись в ОЗУ контроллера</summary>
        /// <param name="addres">адрес контроллера, в которую следует производить запись</param>      
        /// <param name="data">массив данных</param>
        /// <param name="size">размер записываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        bool WriteRAM(IAddres addres, Byte[] data, int size, int offset);

        /// <summary> запись в ПЗУ УСО </summary>
        /// <param name="addres">адрес контроллера, в которую следует производить запись</param>      
        /// <param name="data">массив данных</param>
        /// <param name="size">размер записываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        bool WriteExtROM(IAddres addres, Byte[] data, int size, int offset);

        ///<summary> запись в ОЗУ УСО </summary>
        /// <param name="addres">адрес контроллера, в которую следует производить запись</param>      
        /// <param name="data">массив данных</param>
        /// <param name="size">размер записываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        bool WriteExtRAM(IAddres addres, Byte[] data, int size, int offset);

        /// <summary> запрос из памяти контроллера </summary>
        /// <param name="addres">адрес контроллера</param>
        /// <param name="size">размер считываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        BaseMessage ReadRAM(IAddres addres, int size, int offset);

        /// <summary> запрос во флэшпамяти контроллера </summary>
        /// <param name="addres">адрес контроллера</param>
        /// <param name="size">размер считываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        BaseMessage ReadROM(IAddres addres, int size, int offset);

        /// <summary> запрос из ОЗУ УСО </summary>
        /// <param name="addres">адрес контроллера</param>
        /// <param name="size">размер считываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        BaseMessage ReadExtRAM(IAddres addres, int size, int offset);

        /// <summary> запрос из ПЗУ УСО </summary>
        /// <param name="addres">адрес контроллера</param>
        /// <param name="size">размер считываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        BaseMessage ReadExtROM(IAddres addres, int size, int offset);

        /// <summary> запрос полная FLASH-память ПЗУ УСО</summary>
        /// <param name="addres">адрес контроллера</param>
        /// <param name="size">размер считываемых данных</param>
        /// <param name="offset">смещение адреса в байтах:0, 1, 2, …</param>
        [OperationContract]
        BaseMessage ReadFfROM(IAddres addres, int size, int offset);

        /// <summary> установка специфичных и универсальных команд </summary>
        /// <param name="addres">адрес адаптера</param>
        /// <param name="command">значение команды</param>
        /// <param name="data">массив данных</param>
        /// <param name="size">размер записываемых данных</param>
        [OperationContract]
        BaseMessage SetCommand(IAddres addres, int command, Byte[] data, int size);

        /// <summary> установки контроллера в заранее запрограммированное состояние</summary>
        /// <param name="addres">адрес контроллера</param>
        /// <param name="offset">смещение адреса в 2-байтовых словах ОЗУ контроллера :0, 1, 2, …</param>
        /// <param name="size">кол-во записываемых в памяти контроллера не менее 1</param>
        /// <param name="mask">байт маски для всех записываемых данных</param>
        [OperationContract]
        bool MemSet(IAddres addres, int offset, Int16 size, Byte mask);

        /// <summary> запрос конфигурационных данных устройств сопряжения с объектом</summary>
        /// <param name="addres">адрес контроллера</param>
        [OperationContract]
        BaseMessage QueryConfigData(IAddres addres);

        /// <summary> пересчёт контрольной суммы</summary>
        [OperationContract]
        bool ChecksumRecalculate(IAddres addres);
    }
}
