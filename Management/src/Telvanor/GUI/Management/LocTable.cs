namespace Telvanor.GUI.Management
{
    /// <summary>
    /// Ключи локализации строки состояния (без перевода ключ и есть строка формата).
    /// </summary>
    internal static class LocTable
    {
        /// <summary>{0}/{1} текущий трафик и его процент, {2}/{3} средний, {4}/{5} ошибки.</summary>
        public const string StatusPanelTrafficCounterFullText = "Трафик: {0} ({1:0.#}%), средний {2} ({3:0.#}%), ошибок {4} ({5:0.#}%)";

        /// <summary>{0} средний трафик, процент.</summary>
        public const string StatusPanelTrafficCounterShortText = "Трафик: {0:0.#}%";
    }
}
