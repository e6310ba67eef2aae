/*
 * HWUser holds one controller user's settings and shows them in a property grid, with many fields
 * marked read-only and some shown or hidden through DynamicPropertyFilter attributes. The
 * PasswordType and Login setters check input only in Mode.NormalWork, using message boxes. Any
 * accepted change clears programmed flags, on the user through DropProgrammed, on its owner node
 * through DropProgrammedForKSG, and on segment controllers through DropProgrammedForKSGs. Reading
 * IsSystemUser also rewrites UserType, so that value is refreshed every time the grid or other
 * code asks for it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Core.Attributes;
using Core.ConfigCreation;
using Core.tree;
using Localization;
using Localization.Attributes;
using Microsoft.Win32;
using System.ComponentModel;

namespace Core
{
    /// <summary>
    /// Пользователь на основноем контроллере
    /// </summary>
    [Serializable]
    public partial class HWUser : BaseLinkedInfo
    {
        /// <summary>
        /// Для сериализации необходим конструктор без параметров
        /// </summary>
        protected HWUser()
        {
            // These defaults stay in place until a setter or deserialization assigns other values.
            deviceNumber = 1;
            number = 0;
            ownerType = 22;
            ownerSubType = 0;
            passwordType = 0;
        }

				#region область тех полей, которые менять не позволяем
				/// <summary>
				/// Получает тип устройства
				/// </summary>
				[DisplayNameLoc("@+DeviceCustomInfoID1135")]
				[CategoryLoc("@+Отладка")]
				[PropertyOrder(105)]
				[ReadOnly(true)]
				public new byte OwnerType {
					// The new modifier hides the inherited member. The ReadOnly attribute only
					// blocks editing in the grid, and code can still call the setter.
					get {
						return ownerType;
					}
					set {
						this.ownerType = value;
					}
				}

				/// <summary>
				/// Получает тип подустройства
				/// </summary>
				[PropertyOrder(110)]
				[DisplayNameLoc("@+DeviceCustomInfoID870")]
				[CategoryLoc("@+Отладка")]
				[ReadOnly(true)]
				public new byte OwnerSubType {
					get {
						return ownerSubType;
					}
					set {
						this.ownerSubType =	value;
					}
				}
				
				/// <summary>
				/// Номер устройства
				/// </summary>
				[PropertyOrder(120)]
        [ReadOnly(true)]
        [DisplayNameLoc("@+HWUserID269")]
				[CategoryLoc("@+Отладка")]
        public int DeviceNumber
        {
            get { return deviceNumber; }
            set { deviceNumber = value; }
        }
				
				/// <summary>
				/// Номер группы
				/// </summary>
				[PropertyOrder(130)]
        [ReadOnly(true)]
				[DisplayNameLoc("@+HWUserID683")]
				[CategoryLoc("@+Отладка")]
        public int GroupNumber
        {
            get { return groupNumber; }
            set { groupNumber = value; }
        }
				
				/// <summary>
				/// Порядковый номер в таблице
				/// </summary>
				[PropertyOrder(120)]
				[ReadOnly(true)]
				[DisplayNameLoc("@+BaseRelayID677")]
				[CategoryLoc("@+BaseRelayID87")]
				public override int Number {
					get {
						// This forwards to the base Number unchanged, and only the grid attributes
						// differ.
						return base.Number;
					}
					
					set {
						base.Number = value;
					}
				}
				
				/// <summary>
				/// Номер пользователя
				/// </summary>
        [ReadOnly(true)]
				[PropertyOrder(140)]
				[DisplayNameLoc("@+HWUserID708")]
				[CategoryLoc("@+Отладка")]
        public int UserNumber
        {
            get { return userNumber; }
            set { userNumber = value; }
        }

        /// <summary>
        /// Получает значение, пользователь находится в корневом пространстве (т.к.должен быть задан в резерве хотя бы 1 пользователь)
        /// </summary>
        [CategoryLoc("@+Отладка")]
        [XmlIgnore]
        [ReadOnly(true)]
        public virtual bool RootMode
        {
            // This reads the number field directly. PasswordType and PasswordTypeRoot filter on
            // RootMode by name with opposite values, so the grid shows exactly one of them.
            get { return number == 2047; }
        }
				#endregion
				
				#region область полей
				/// <summary>
				/// Возвращает или задает тип пароля
				/// </summary>
        [CategoryLoc("@+User_InfoID113")]
        [PropertyOrder(200)]
        [TypeConverter(typeof(PasswordTypeWithoutAccessNoChangeBooleanConverter))]
        [DisplayNameLoc("@+HWUserID1125")]
        [DynamicPropertyFilter("RootMode", "False")]
        public virtual byte PasswordType
        {
            get {
								return passwordType;
            }

            set
            {
                // The prompt appears only in NormalWork mode, when the type really changes and a
                // password is stored. In any other case the new type is applied silently and the
                // password is kept.
                if (ConfigModeSingle.GetMode() == Mode.NormalWork && passwordType != value && Password != null)
                {
                    DialogResult res =
                        MessageBox.Show(
                            LocString.KeyToString("@+BoolString_DeletePasswords"),
                            LocString.KeyToString("@+BoolString_YesNoConfirm"),
                            MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Question);
                    // Answering No leaves the type and the password unchanged and skips both drop
                    // calls.
                    if (res == DialogResult.No)
                        return;
                    // After a Yes the old password is discarded, because it no longer matches the
                    // new type.
                    password = null;
                }

                passwordType = value;
                // Both drop calls run on every assignment that gets this far, even when the value
                // equals the current type.
                DropProgrammedForKSG();
                DropProgrammedForKSGs();
            }
        }

		/// <summary>
		/// Проверяет, что это "родительский" пользователь. Для него проверяем всех дочерних - чтобы они
		/// тоже перепрограммировались.
		/// </summary>
        public void DropProgrammedForKSGs()
        {
            // When Owner is null, IsSystemUser returns false, and the && short-circuit means
            // Owner.System is never read.
            if (IsSystemUser && Owner.System != null)
            {
                foreach (CustomTreeNode child in Owner.System.Nodes)
                {
                    // Only SegmentTreeNode children count, and any other node type in System.Nodes
                    // is skipped.
                    if (!(child is SegmentTreeNode))
                        continue;
                    SegmentControlTreeNode scObj = child.Segment.GetSegmentController();
                    // A segment with no controller is skipped rather than failing.
                    if (scObj != null)
                        scObj.DropProgrammed();
                }
            }
        }

				/// <summary>
				/// Возвращает или задает тип пароля в резерве
				/// </summary>
				[CategoryLoc("@+User_InfoID113")]
        [PropertyOrder(200)]
        [TypeConverter(typeof(PasswordTypeWithoutAccessBooleanReserveConverter))]
        [DisplayNameLoc("@+HWUserID1125")]
        [XmlIgnore]
        [DynamicPropertyFilter("RootMode", "True")]
        public byte PasswordTypeRoot
        {
					get {
						// This always returns 0 and has no setter. XmlIgnore keeps it out of the
						// XML, so it exists only for display in root mode.
						return 0;
					}
        }
        
        /// <summary>
        /// Возвращает или задает код пользователя (не прочитав достоверные данные присваивает null)
        /// </summary>
        [CategoryLoc("@+Отладка")]
				[DisplayNameLoc("@+HWUserID839")]
				[PropertyOrder(150)]
				[ReadOnly(true)]
        public byte[] Password
        {
            // The getter returns the stored array itself, so writes through that reference change
            // the stored password.
            get { return password; }
            set
            {
                // A null value clears the password. Any other value is copied into a new array, so
                // later changes to the caller's array do not reach the stored one.
                var bytes = value;
                if (bytes == null) { password = null; return; }
                password = new byte[bytes.Length];
                Array.Copy(bytes, password, bytes.Length);
            }
        }

        /// <summary>
        /// Возвращает или задает тип пользователя
        /// </summary>
        [PropertyOrder(200)]
        [ReadOnly(true)]
        [DisplayNameLoc("@+HWUserID1127")]
        [CategoryLoc("@+Отладка")]
        [TypeConverter(typeof(UserTypeInformationalConverter))]
        public byte UserType
        {
            get { return userType; }
            set { userType = value; }
        }
        
        /// <summary>
        /// Определяет, что пользователь системный (на дереве объектов лежит не на уровне пользователей)
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool IsSystemUser
        {
            get
            {
                // UserType is reset to 0 on every read and set to 1 only when the parent node is a
                // SYSUserGroupTreeNode. The Login filter reads this property by name, so
                // displaying Login also updates UserType.
                UserType = 0;
                if (Owner != null && Owner.ParentNode != null && Owner.ParentNode is SYSUserGroupTreeNode)
                {
                    UserType = 1;
                    return true;
                }
                return false;
            }
        }
				#endregion
        #region область функций
        /// <summary>
        /// Определяет, что группа пользователей имеет отношение к интегральному коду
        /// </summary>
        /// <returns></returns>
        public virtual bool IsIntegralUser()
        {
            return false;
        }
				#endregion
				
				#region область полей
				/// <summary>
				/// Возвращает или задает логин
				/// </summary>
        [DisplayNameLoc("@+User_InfoID573")]
        [CategoryLoc("@+User_InfoID113")]
        [PropertyOrder(200)]
        [DynamicPropertyFilter("IsSystemUser", "True")]
        public virtual string Login
        {
					get {
						return login;
					}
					
            set
            {
                // Null or empty values skip all checks and are stored directly, which clears the
                // login.
                if (ConfigModeSingle.GetMode() == Mode.NormalWork && !string.IsNullOrEmpty(value))
                {
                    // The limit is 16 characters. A 17-character login shows the error, keeps the
                    // old value, and does not call DropProgrammed.
                    if (value.Length > 16)
                    {
                        MessageBox.Show(
                            String.Format(LocString.KeyToString("@+HWUser_Error_LoginTooLarge"), (byte)16),
                            LocString.KeyToString("@+MessageBoxTitleT11"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                    // Aggregate stays true only if every character is a digit. For example, "1234"
                    // is rejected and "12a4" is accepted. An empty string would give true here,
                    // but the earlier check keeps empty strings out.
                    bool isAllNumbers = value.Aggregate(true, (current, c) => current && Char.IsDigit(c));
                    if (isAllNumbers)
                    {
                        MessageBox.Show(
                            LocString.KeyToString("@+HWUserNumericLoginError"),
                            LocString.KeyToString("@+MessageBoxTitleT11"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                }
                login = value;
                // DropProgrammed runs for every accepted value, including one equal to the current
                // login.
                DropProgrammed();
            }
        }
        
        /// <summary>
        /// Признак изменения состояния
        /// </summary>
        [Browsable(false)]
        public bool IsChanged
        {
            // Nothing here sets the flag to true; DropChange only resets it.
            get { return isChanged; }
        }
				#endregion
				#region область функций

        /// <summary>
        /// Сбрасывает признак изменения
        /// </summary>
        public void DropChange()
        {
            isChanged = false;
        }

        /// <summary>
        /// Получает приоритет типа объекта для сортировки
        /// </summary>
        /// <returns></returns>
        public override int TypeWeight()
        {
            // Every HWUser returns the same constant, so sorting by this weight groups all users
            // together without ordering them among themselves.
            return 4000;
        }

        /// <summary>
        /// Устанавливает признак перепрограммирования для группы пользователей и всего дерева объекта
        /// </summary>
        public override void DropProgrammedForKSG()
        {
            // The base logic runs first, then the owner node is marked for reprogramming. A null
            // owner skips only that second step.
            base.DropProgrammedForKSG();
            if (owner != null)
            {
                owner.DropProgrammed();
            }
        }
				#endregion
    }  
}
