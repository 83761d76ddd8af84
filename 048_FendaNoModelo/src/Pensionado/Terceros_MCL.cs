using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla TERCEROS_TCL; las columnas son las de Terceros_MFM (TERCEROS_TFM).
    /// </summary>
    public class Terceros_MCL : Terceros_MFM
    {
    }
}
