/*
 * Static helpers that turn hardware state into display conditions and colours.
 * GetManagmentItemEventByVector turns a byte vector into a ManagmentItemEvent bit set.
 * GetConditionByEvent adjusts that set with the masks loaded for an event. ChangeConditionByEvent
 * reduces the set to one ManagmentItemCondition by a fixed priority, and the two brush methods map
 * a condition to a normal or a selected colour. GenerateProxyByManagmentItemEvent copies the same
 * bits into a proxy with a title and a description.
 */
using System.Drawing;
using Core.Controls;

namespace Core.Managment
{
    public static class ManagmentUtils
    {
        /// <summary>
        /// Each set event bit turns on the matching boolean of the proxy. Clear bits leave that
        /// boolean at the proxy's default.
        /// </summary>
        public static proxy GenerateProxyByManagmentItemEvent(ManagmentItemEvent itemEvent,
                                                              ManagmentItemCondition itemCondition, string caption,
                                                              string description)
        {
            proxy p = new proxy();
            p.Title = caption;
            p.Description = description;
            if ((itemEvent & ManagmentItemEvent.WarningGuard) > 0)
                p.WarningGuard = true;
            if ((itemEvent & ManagmentItemEvent.WarningFire) > 0)
                p.WarningFire = true;
            if ((itemEvent & ManagmentItemEvent.WarningFireAttension) > 0)
                p.WarningFireAttension = true;
            if ((itemEvent & ManagmentItemEvent.WarningTechnological) > 0)
                p.WarningTechnological = true;
            if ((itemEvent & ManagmentItemEvent.WarningCompulsion) > 0)
                p.WarningCompulsion = true;
            if ((itemEvent & ManagmentItemEvent.WarningPanic) > 0)
                p.WarningPanic = true;
            if ((itemEvent & ManagmentItemEvent.DisrepairsDisrepair) > 0)
                p.DisrepairsDisrepair = true;
            if ((itemEvent & ManagmentItemEvent.DisrepairsBreaking) > 0)
                p.DisrepairsBreaking = true;
            if ((itemEvent & ManagmentItemEvent.DisrepairsRound) > 0)
                p.DisrepairsRound = true;
            if ((itemEvent & ManagmentItemEvent.Break) > 0)
                p.Break = true;
            // DelaysGuardOn has three values. OfflineNormal items get None whatever the bits say;
            // any other condition gets GuardOn or GuardOff from the DelaysGuardOn bit. For
            // example, Online with that bit clear gives GuardOff.
            if (itemCondition == ManagmentItemCondition.OfflineNormal)
                p.DelaysGuardOn = GuardEnum.None;
            else
            {
                if ((itemEvent & ManagmentItemEvent.DelaysGuardOn) > 0)
                    p.DelaysGuardOn = GuardEnum.GuardOn;
                else
                    p.DelaysGuardOn = GuardEnum.GuardOff;
            }

            if ((itemEvent & ManagmentItemEvent.DelaysDelay) > 0)
                p.DelaysDelay = true;
            if ((itemEvent & ManagmentItemEvent.DelaysReGuard) > 0)
                p.DelaysReGuard = true;
            return p;
        }

        /// <summary>
        /// Returns the colour for an item in the given condition. Delay and any condition not
        /// listed keep SystemColors.Control. Block and Disrepairs share one colour, and so do
        /// Warning, Activation and Alarm.
        /// </summary>
        public static Color GetBrushByConditions(ManagmentItemCondition condition)
        {
            Color result = SystemColors.Control;
            switch (condition)
            {
                case ManagmentItemCondition.Warning:
                    result = Color.Red;
                    break;
                case ManagmentItemCondition.FireAttenstion:
                    result = Color.FromArgb(255, 204, 0);
                    break;
                case ManagmentItemCondition.Activation:
                    result = Color.Red;
                    break;
                case ManagmentItemCondition.Block:
                    result = Color.FromArgb(255, 204, 102);
                    break;
                case ManagmentItemCondition.Disrepairs:
                    result = Color.FromArgb(255, 204, 102);
                    break;
                case ManagmentItemCondition.OfflineWarning:
                    result = Color.FromArgb(0, 153, 255);
                    break;
                case ManagmentItemCondition.OfflineNormal:
                    result = Color.FromArgb(127, 127, 127);
                    break;
                case ManagmentItemCondition.Disable:
                    result = Color.FromArgb(240, 240, 240);
                    break;
                case ManagmentItemCondition.Online:
                    result = Color.FromArgb(0, 204, 0);
                    break;
                case ManagmentItemCondition.Delay:
                    break;
                case ManagmentItemCondition.Alarm:
                    result = Color.Red;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns darker colours for a selected item. Delay, Block, Activation and unlisted
        /// conditions fall back to SystemColors.Control, while GetBrushByConditions does colour
        /// Block and Activation.
        /// </summary>
        public static Color GetSelectedBrushByConditions(ManagmentItemCondition condition)
        {
            Color result = SystemColors.Control;
            switch (condition)
            {
                case ManagmentItemCondition.Warning:
                    result = Color.FromArgb(185, 8, 14);
                    break;
                case ManagmentItemCondition.FireAttenstion:
                    result = Color.FromArgb(255, 136, 0);
                    break;
                case ManagmentItemCondition.Disrepairs:
                    result = Color.FromArgb(255, 175, 15);
                    break;
                case ManagmentItemCondition.OfflineWarning:
                    result = Color.FromArgb(2, 115, 252);
                    break;
                case ManagmentItemCondition.OfflineNormal:
                    result = Color.FromArgb(114, 114, 114);
                    break;
                case ManagmentItemCondition.Disable:
                    result = Color.FromArgb(214, 214, 214);
                    break;
                case ManagmentItemCondition.Online:
                    result = Color.FromArgb(7, 135, 32);
                    break;
                case ManagmentItemCondition.Delay:
                    break;
                case ManagmentItemCondition.Block:
                    break;
                case ManagmentItemCondition.Activation:
                    break;
                case ManagmentItemCondition.Alarm:
                    result = Color.FromArgb(185, 8, 14);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Uses OfflineNormal when no tested bit is set.
        /// </summary>
        public static ManagmentItemCondition ChangeConditionByEvent(
            ManagmentItemEvent itemEvent, ManagmentItemCondition previousCondition)
        {
            return ChangeConditionByEvent(itemEvent, previousCondition, ManagmentItemCondition.OfflineNormal);
        }

        /// <summary>
        /// Tests bits in priority order and returns at the first match: any warning, then delay
        /// (which keeps previousCondition), activation, fire attention, block, any disrepair, guard
        /// on (Online), break (OfflineWarning), and otherwise defaultCondition. For example,
        /// WarningFire | Break gives Warning, DelaysDelay | DelaysGuardOn gives previousCondition,
        /// and DisrepairsRound | DelaysGuardOn gives Disrepairs.
        /// </summary>
        public static ManagmentItemCondition ChangeConditionByEvent(
            ManagmentItemEvent itemEvent, ManagmentItemCondition previousCondition, ManagmentItemCondition defaultCondition)
        {
            if ((itemEvent & ManagmentItemEvent.WarningCompulsion) == ManagmentItemEvent.WarningCompulsion ||
                (itemEvent & ManagmentItemEvent.WarningFire) == ManagmentItemEvent.WarningFire ||
                (itemEvent & ManagmentItemEvent.WarningPanic) == ManagmentItemEvent.WarningPanic ||
                (itemEvent & ManagmentItemEvent.WarningGuard) == ManagmentItemEvent.WarningGuard ||
                (itemEvent & ManagmentItemEvent.WarningTechnological) == ManagmentItemEvent.WarningTechnological)
            {
                return ManagmentItemCondition.Warning;
            }

            // Warnings are tested first, so a delay keeps the previous condition only when no
            // warning bit is set.
            if ((itemEvent & ManagmentItemEvent.DelaysDelay) == ManagmentItemEvent.DelaysDelay)
            {
                return previousCondition;
            }

            if ((itemEvent & ManagmentItemEvent.Activation) == ManagmentItemEvent.Activation)
            {
                return ManagmentItemCondition.Activation;
            }

            if ((itemEvent & ManagmentItemEvent.WarningFireAttension) == ManagmentItemEvent.WarningFireAttension)
            {
                return ManagmentItemCondition.FireAttenstion;
            }

            if ((itemEvent & ManagmentItemEvent.Block) == ManagmentItemEvent.Block)
            {
                return ManagmentItemCondition.Block;
            }

            if ((itemEvent & ManagmentItemEvent.DisrepairsBreaking) == ManagmentItemEvent.DisrepairsBreaking ||
                (itemEvent & ManagmentItemEvent.DisrepairsDisrepair) == ManagmentItemEvent.DisrepairsDisrepair ||
                (itemEvent & ManagmentItemEvent.DisrepairsRound) == ManagmentItemEvent.DisrepairsRound)
            {
                return ManagmentItemCondition.Disrepairs;
            }

            if ((itemEvent & ManagmentItemEvent.DelaysGuardOn) == ManagmentItemEvent.DelaysGuardOn)
            {
                return ManagmentItemCondition.Online;
            }

            if ((itemEvent & ManagmentItemEvent.Break) == ManagmentItemEvent.Break)
            {
                return ManagmentItemCondition.OfflineWarning;
            }
            // Reached for None, or when only untested bits such as DelaysReGuard are set.
            return defaultCondition;
        }

        /// <summary>
        /// Each position maps to one event bit when it holds exactly 1; any other value, such as 2
        /// or 255, counts as off. Indices 0 to 12 must exist or an IndexOutOfRangeException is
        /// thrown. Index 13 (Block) is read only when present, and Activation is never set here.
        /// For example, 13 bytes with 1 at indices 2 and 12 give WarningFire | Break.
        /// </summary>
        public static ManagmentItemEvent GetManagmentItemEventByVector(byte[] vector)
        {
            ManagmentItemEvent itemEvent = ManagmentItemEvent.None;
            if (vector[0] == 1)
                itemEvent |= ManagmentItemEvent.WarningGuard;
            if (vector[1] == 1)
                itemEvent |= ManagmentItemEvent.WarningTechnological;
            if (vector[2] == 1)
                itemEvent |= ManagmentItemEvent.WarningFire;
            if (vector[3] == 1)
                itemEvent |= ManagmentItemEvent.WarningFireAttension;
            if (vector[4] == 1)
                itemEvent |= ManagmentItemEvent.DisrepairsBreaking;
            if (vector[5] == 1)
                itemEvent |= ManagmentItemEvent.DisrepairsDisrepair;
            if (vector[6] == 1)
                itemEvent |= ManagmentItemEvent.WarningCompulsion;
            if (vector[7] == 1)
                itemEvent |= ManagmentItemEvent.DelaysGuardOn;
            if (vector[8] == 1)
                itemEvent |= ManagmentItemEvent.DisrepairsRound;
            if (vector[9] == 1)
                itemEvent |= ManagmentItemEvent.WarningPanic;
            if (vector[10] == 1)
                itemEvent |= ManagmentItemEvent.DelaysDelay;
            if (vector[11] == 1)
                itemEvent |= ManagmentItemEvent.DelaysReGuard;
            if (vector[12] == 1)
                itemEvent |= ManagmentItemEvent.Break;
            if (vector.Length > 13 && vector[13] == 1)
                itemEvent |= ManagmentItemEvent.Block;

            return itemEvent;
        }

        /// <summary>
        /// Reads only index 12 and gives Break or None. The vector needs at least 13 bytes.
        /// </summary>
        public static ManagmentItemEvent GetManagmentStateItemEventByVector(byte[] vector)
        {
            ManagmentItemEvent itemEvent = ManagmentItemEvent.None;
            if (vector[12] == 1)
                itemEvent |= ManagmentItemEvent.Break;

            return itemEvent;
        }

        /// <summary>
        /// Applies the masks loaded for eventFlagsType to the event set: the restore pair for a
        /// restore, the new pair otherwise. Adding happens before removing, so a bit that is in
        /// both masks ends up cleared. For example, Break with restore masks "add WarningFire,
        /// remove Break" gives WarningFire.
        /// </summary>
        public static ManagmentItemEvent GetConditionByEvent(ManagmentItemEvent itemEvent, EventDescription description, bool isEventRestore, EventFlagsType eventFlagsType)
        {
            var flags = description.GetEventFlags(eventFlagsType);
            if (flags == null)
            {
                return itemEvent;
            }

            if (isEventRestore)
            {
                itemEvent |= flags.RestoreAddEvents;
                itemEvent &= ~flags.RestoreRemoveEvents;
            }
            else
            {
                itemEvent |= flags.NewAddEvents;
                itemEvent &= ~flags.NewRemoveEvents;
            }
            return itemEvent;
        }
    }
}
