namespace FendaNo.BD.FM
{
    /// <summary>
    /// Mode token of the PE claim screens (GalbedexSolicitudPrestacionCesantias/Pension, PrestacionOtrosTramites): the
    /// encrypted "EDITAR"/"CONSULTAR" goes in the link (OP) and is compared with it again on the way back. Encrypted with
    /// the program's own one-argument encryption (AH SeguridadPrc.Encriptar).
    /// </summary>
    public class SeguridadBD
    {
        public string Encriptar_TO(string entrada)
        {
            return FendaNo.Proceso.AH.SeguridadPrc.Encriptar(entrada);
        }
    }
}
