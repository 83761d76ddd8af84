namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Empleado de la certificacion (CERTIFICACIONEMPLEADO_TPP) bajo el nombre _TO; las columnas son las de PE.CertificacionEmpleado_MPP.
    /// </summary>
    public class CertificacionEmpleado_MPP_TO : PE.CertificacionEmpleado_MPP
    {
    }

    /// <summary>
    /// Asignacion de la certificacion (CERTIFICACIONASIGNACION_TPP); las columnas son las de PE.CertificacionAsignacion_MPP.
    /// </summary>
    public class CertificacionAsignacion_MPP_TO : PE.CertificacionAsignacion_MPP
    {
    }
}
