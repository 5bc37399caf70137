namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// Результат авторизации
    /// </summary>
    public enum AuthorizationResult
    {
        /// <summary>
        /// Авторизация успешна
        /// </summary>
        Done = 0,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// Неверный аккаунт
        /// </summary>
        WrongAccount = 2,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 3
    }

    /// <summary>
    /// Результат регистрации
    /// </summary>
    public enum RegistrationResult
    {
        /// <summary>
        /// Регистрация успешна
        /// </summary>
        Done = 0,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// Пользователь с таким логином (uid) уже существует
        /// </summary>
        UserExists = 2,
        /// <summary>
        /// Пользователь с таким никнеймом уже есть
        /// </summary>
        NickNameExists = 3,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 4
    }

    /// <summary>
    /// Результат получения лицензии
    /// </summary>
    public enum GetLicenseResult
    {
        /// <summary>
        /// Лицензия получена
        /// </summary>
        Done = 0,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// Неверные данные установки
        /// </summary>
        WrongAccount = 2,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 3
    }

    /// <summary>
    /// Результат проверки состояния аккаунта
    /// </summary>
    public enum CheckAccountValidationResult
    {
        /// <summary>
        /// Аккаунт подтвержден
        /// </summary>
        Done = 0,
        /// <summary>
        /// Аккаунт не подтвержден
        /// </summary>
        NotConfirmed = 1,
        /// <summary>
        /// Аккаунта не существует
        /// </summary>
        NotExists = 2,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 3,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 4
    }

    /// <summary>
    /// Результат смены пароля
    /// </summary>
    public enum ChangePasswordResult
    {
        /// <summary>
        /// Пароль успешно изменен
        /// </summary>
        Done = 0,
        /// <summary>
        /// ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// старый пароль не верен
        /// </summary>
        OldPasswordWrong = 2,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 3
    }

    /// <summary>
    /// Результат смены типа продукта
    /// </summary>
    public enum ChangeProductTypeResult
    {
        /// <summary>
        /// Смена успешна
        /// </summary>
        Done = 0,
        /// <summary>
        /// ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// Неверный guid
        /// </summary>
        WrongGuid = 2,
        /// <summary>
        /// Клиент удален на сервере
        /// </summary>
        ClientDeleted = 3,
        /// <summary>
        /// Смена не поддерживается
        /// </summary>
        NotSupportedOperation = 4,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 5
    }

    /// <summary>
    /// Результат восстановления пароля
    /// </summary>
    public enum RestorePasswordResult
    {
        /// <summary>
        /// Пароль успешно восстановлен, отправляется на указанный почтовый ящик
        /// </summary>
        Done = 0,
        /// <summary>
        /// ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// Неизвестная почта
        /// </summary>
        WrongMail = 2,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 3
    }

    /// <summary>
    /// Результат получения срока окончания работы лицензии
    /// </summary>
    public enum GetExpirationDateResult
    {
        /// <summary>
        /// Done
        /// </summary>
        Done = 0,
        /// <summary>
        /// error
        /// </summary>
        Error = 1,
        /// <summary>
        /// wrong guid
        /// </summary>
        WrongGuid = 2,
        /// <summary>
        /// client removed
        /// </summary>
        ClientDeleted = 3,
        /// <summary>
        /// no license
        /// </summary>
        NoLicense = 4,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 5
    }

    /// <summary>
    /// Результат активации карты
    /// </summary>
    public enum ActivationRequestResult
    {
        /// <summary>
        /// Используйте карту легально
        /// </summary>
        Done = 0,
        /// <summary>
        /// Неверный серийный номер или пароль
        /// </summary>
        WrongNumberPassword = 1,
        /// <summary>
        /// Эта карта уже активирована
        /// </summary>
        CardAlreadyActivated = 2,
        /// <summary>
        /// Unlike the other members this one has no summary; the numbers are part of the result
        /// contract, so new values go at the end.
        /// </summary>
        DeletedGuid = 3,
        /// <summary>
        /// Это куид не наш, ошибочка
        /// </summary>
        WrongGuid = 4,
        /// <summary>
        /// Что то начальник не рабочий у тебя cкуид
        /// </summary>
        AnonymousGuid = 5,
        /// <summary>
        /// Do you want make a fool of me?
        /// </summary>
        CardForAnotherProductType = 6,
        /// <summary>
        /// Все, любите тех кого любили!  
        /// Это был  последний, шедевр :(
        /// </summary>
        CardExpired = 7,
        /// <summary>
        /// Тут чуда неожиданного случилось!!!
        /// </summary>
        OccupiedGuid = 8,
        /// <summary>
        /// Проверь сеть
        /// </summary>
        NetworkError = 9,
        /// <summary>
        /// Не, все, больше я сдаюсь!!!
        /// </summary>
        Error = 10
    }

    /// <summary>
    /// Результат вызова метода
    /// </summary>
    public enum EnumRequestResult
    {
        /// <summary>
        /// Успешно
        /// </summary>
        Done = 0,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 2
    }

    /// <summary>
    /// Результат вызова метода установки лицензии на установку
    /// </summary>
    public enum SetLicenseResult
    {
        /// <summary>
        /// Лицензия установлена
        /// </summary>
        Done = 0,
        /// <summary>
        /// ошибка
        /// </summary>
        Error = 1,
        /// <summary>
        /// недопустимый id установки
        /// </summary>
        WrongGuid = 2,
        /// <summary>
        /// Лицензии у аккаунта нет
        /// </summary>
        NoLicense = 3,
        /// <summary>
        /// Срок действия лицензии истек
        /// </summary>
        LicenseExpired = 4,
        /// <summary>
        /// Нет свободных мест для подключения
        /// </summary>
        NoSlots = 5,
        /// <summary>
        /// Ошибка сети
        /// </summary>
        NetworkError = 6
    }

}
