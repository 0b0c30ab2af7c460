namespace IntelliLock.Licensing
{
    /// <summary>
    /// State of the licence as the licensing runtime reports it.
    /// </summary>
    enum LicenseStatus
    {
        Undefined = 0,
        Licensed,
        EvaluationMode,
        LicenseFileNotFound,
        InvalidSignature,
        HardwareNotMatched,
        Deactivated,
        Reactivated,
        Unavailable,
        NotAuthenticated,
        NotCompatible,
        ServerValidationFailed,
        TrialServerRequestFailed,
        TrialServerExpired,
        TrialServerDenied,
        EVALUATION_PROTECTION_EXPIRED,
        EVALUATION_PROTECTION_EXPIRED_DLLBLOCK,
        EVALUATION_PROTECTION_EXPIRED_SERVER
    }
}
