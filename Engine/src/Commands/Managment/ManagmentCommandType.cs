namespace Engine.Commands.Managment
{
    /// <summary>
    /// Management command kinds. ReGuard and GuardOffForsed differ only in whether section
    /// knowledge is checked.
    /// </summary>
    public enum ManagmentCommandType
    {
        //Взятие дежурство
        SetOnGuard,
        //Снять с дежурства
        GuardOff,
        //Грубый сброс выбранного раздела и сброс признака пожар(устаревшее)
        ResetFireAndBreak,
        //Перевзятие с проверкой знаний раздела
        ReGuard,
        //Перевзятие без проверки знаний раздела
        GuardOffForsed,
        //Получить состояние
        GetCondition
    }
}
