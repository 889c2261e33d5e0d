/// <summary>
/// Status codes (sc) the server answers a name request with: role creation (GameCreateUI) and
/// player or society rename (ResetNameController). No caller pins the numbers; the server uses these.
/// </summary>
public enum NetCode
{
    NameExist = 1011,
    NameRisk = 1012,
    NameLengthIllegal = 1013,
    UserNotFound = 1014,
    SocietyNameSensitive = 3006,
    SocietyNameRepeat = 3007,
    SocietyNameTooLong = 3008,
}
