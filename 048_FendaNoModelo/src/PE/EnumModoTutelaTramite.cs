namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// How the tutela screen opens a case (SolicitudTutela_M.Modo): the numbers 037's PrestacionTutelaPrc sets for the
    /// same screens (1 document validation, 2 review by the approver, 3 read only, 4 finalization).
    /// </summary>
    public enum EnumModoTutelaTramite
    {
        Gestion = 1,
        Sustanciacion = 2,
        Consulta = 3,
        Finalizacion = 4
    }
}
