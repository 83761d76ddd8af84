using System.ComponentModel;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Estados de un trámite (CODESTADOTRAMITE de TRAMITE_TTL), en el orden de su flujo: lo pide el empleado, el jefe lo
    /// aprueba, lo rechaza o pide corregirlo, y el empleado lo desiste o lo elimina. Ningún archivo muestra sus códigos:
    /// supuestos (1 en adelante).
    /// </summary>
    public enum EnumEstadoTramite : byte
    {
        [Description("Pendiente")]
        Pendiente = 1,
        [Description("Aprobado")]
        Aprobado = 2,
        [Description("Rechazado")]
        Rechazado = 3,
        [Description("Corregir")]
        Corregir = 4,
        [Description("Desistido")]
        Desistido = 5,
        [Description("Eliminado")]
        Eliminado = 6
    }
}
