namespace EvbeLio.EO.Proceso.NS
{
    /// <summary>
    /// Tipos de prestación OT (CODTIPOPRESTACION de TIPOPRESTACIONOT_TPE) que PrestacionSXMController distingue: la de
    /// sobrevivientes por invalidez pide apoderado. Ningún archivo muestra el código: supuesto el siguiente libre tras los de
    /// EnumTipoPrestacionOT (34).
    /// </summary>
    public enum EnumPrestacionPension
    {
        Pension_por_Sobrev_Invalidez = 35
    }
}
