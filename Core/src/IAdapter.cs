/*
 * Defines the WCF service contract for working with adapters: each client gets a session, and the
 * service can call back through ICallbacks. A client lists names with EnumDevice, opens an adapter
 * with Open or OpenWithAddress, then works with devices addressed by IAddres, querying status and
 * domains, changing addresses and reading or writing memory, and finally calls Close. Members
 * marked OperationContract are exposed to service clients and report failures as a declared fault
 * type. GetHPort, SetDelegate and DeleteDelegate lack the attribute, so only code in the same
 * process can call them.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Core.Faults;

namespace Core
{
    /// <summary>
    /// Handler type taking a string and two byte arrays named nid and pid; the signature fixes no
    /// array length, so handlers must check it before indexing.
    /// </summary>
    public delegate void FindDeviceDelegate(string str, byte[] nid, byte[] pid);

    /// <summary>
    ///     Интерфейс, который должны реализовывать все классы, работающие с
    ///     адаптерами. Классы, реализующие данный интерфейс, должны являться
    ///     Singleton. Предоставляет набор методов для работы с адаптерами.
    /// </summary>
    [ServiceContract(
        SessionMode = SessionMode.Required,
        CallbackContract = typeof (ICallbacks))]
    public interface IAdapter : IDisposable
    {
        /// <summary>
        /// Returns a list of names as strings; Open and OpenWithAddress expect the name of the port
        /// the adapter is attached to.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        List<string> EnumDevice();

        /// <summary>
        ///     Возвращает дескриптор порта устройства.
        /// </summary>
        /// <returns>Дескриптор порта устройства.</returns>
        IntPtr GetHPort();

        /// <summary>
        ///     Позволяет проверить, открыт ли адаптер.
        /// </summary>
        /// <returns>true, если адаптер открыт.</returns>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool IsOpen();

        /// <summary>
        ///     Открывает адаптер для работы с устройствами.
        /// </summary>
        /// <param name="name">Имя порта, к которому подключен адаптер.</param>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        void Open(string name);

        /// <summary>
        ///     Открывает адаптер для работы с устройствами.
        /// </summary>
        /// <param name="name">Имя порта, к которому подключен адаптер.</param>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        void OpenWithAddress(string name, IAddres addres, byte[] key);

        /// <summary>
        ///     Закрывает адаптер.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        void Close();

        /// <summary>
        /// The only operation whose declared fault is RevisionFault rather than the key-not-found
        /// fault that every other operation declares.
        /// </summary>
        [OperationContract, FaultContract(typeof (RevisionFault))]
        int GetRevision(int revision);

        /// <summary>
        /// Takes a FindDeviceDelegate handler; having no OperationContract it is not part of the
        /// service contract, while service clients have Subscribe and Unsubscribe.
        /// </summary>
        void SetDelegate(FindDeviceDelegate findDelegate);

        /// <summary>
        /// Because the contract requires a session and names ICallbacks as its callback contract,
        /// an implementation can reach the subscribing client over that client's own session; the
        /// bool is the outcome reported to the caller.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool Subscribe();

        /// <summary>
        /// Counterpart of SetDelegate, likewise outside the service contract.
        /// </summary>
        void DeleteDelegate(FindDeviceDelegate findDelegate);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool Unsubscribe();

        /// <summary>
        /// Takes an address and key, as OpenWithAddress does, plus the setAutMode and reset flags,
        /// and reports its outcome as a bool.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool SwitchEncript(IAddres addres, byte[] key, bool setAutMode, bool reset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        IAddres QueryDomain(IAddres addres, int index);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool UpdateDomain(IAddres destinationAddres, IAddres newAddres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool UpdateAddress(IAddres destinationAddres, bool isKsg);

        /// <summary>
        /// Unlike UpdateAddress, the new address here is given as a plain int together with an
        /// index.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool UpdateAddressByIndex(IAddres destinationAddres, int index, int addres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool LeaveDomain(IAddres destinationAddres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        IAddres FindDevice(IAddres addres);

        /// <summary>
        /// Status and the read operations below return a BaseMessage, not a byte array.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage QueryStatus(IAddres addres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool ClearStatus(IAddres addres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        IAddres GetAdapterNid();

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        IAddres GetAddress();

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        void SetAddress(IAddres address);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        IAddres GetNid(IAddres address);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        string GetInterfaceName();

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        int GetVersion();

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        IRetrieveStatus GetStatistics();

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        void Wink(IAddres addres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool Reset(IAddres addres);

        /// <summary>
        /// Parameter order differs from WriteROM and the other typed writes: here offset comes
        /// before data and size is last, while those take data, size, offset; the reads take size,
        /// then offset.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool WriteMemory(IAddres addres, byte mode, int offset, byte form, byte[] data, int size);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool WriteROM(IAddres addres, byte[] data, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool WriteRAM(IAddres addres, byte[] data, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool WriteExtROM(IAddres addres, byte[] data, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool WriteExtRAM(IAddres addres, byte[] data, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage ReadRAM(IAddres addres, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage ReadROM(IAddres addres, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage ReadExtRAM(IAddres addres, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage ReadExtROM(IAddres addres, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage ReadFfROM(IAddres addres, int size, int offset);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage SetCommand(IAddres addres, int command, byte[] data, int size);

        /// <summary>
        /// Size is a short here, unlike the int sizes of the read and write calls; mask is a single
        /// byte.
        /// </summary>
        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool MemSet(IAddres addres, int offset, short size, byte mask);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        BaseMessage QueryConfigData(IAddres addres);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool SetNodeMode(IAddres addres, byte mode, byte state);

        [OperationContract, FaultContract(typeof (GuardantKeyNotFoundFault))]
        bool ChecksumRecalculate(IAddres addres);
    }
}
