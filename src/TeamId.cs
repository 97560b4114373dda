/// <summary>
/// Gives each team an explicit numeric value, mostly spaced by hundreds; declaration order differs
/// from numeric order (PHAGE, 1300, follows WRAE, 1400), and a default TeamId is NEUTRAL.
/// </summary>
public enum TeamId
{
    NEUTRAL = 0,
    OBSTACLE = 100,
    PLAYER = 200,
    STARCOM = 300,
    CHITIK = 1100,
    SAURID = 1200,
    WRAE = 1400,
    PHAGE = 1300,
    SENTINEL = 1500,
    ARCH_SENTINEL = 1510,
    ULOOQUO = 1600,
    CITADEL = 1700,
    ARAONA = 1800,
    ARAONA_NEST = 1850,
    VANDERI = 1900,
    GORTANU = 2000,
    ZOAR = 2100,
    ROMYR = 2200,
    TYNCOEDEN = 2300,
    LUMAE = 2400,
}
