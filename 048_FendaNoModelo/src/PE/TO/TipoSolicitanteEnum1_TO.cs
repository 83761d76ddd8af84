namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Requester kind that the TO AuxiliosPrc writes when the employee files the aid claim himself (CODSOLICITANTE is the
    /// employee): code shown by no file; 1, the code of the affiliate/teacher requester in EnumPETipoSolicitante_TO and FM EnumTipoSolicitante.
    /// </summary>
    public enum TipoSolicitanteEnum1_TO
    {
        EMPLEADOR = 1
    }
}
