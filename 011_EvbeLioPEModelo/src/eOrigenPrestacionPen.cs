namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Origen de la prestación de pensión: su nombre se guarda como texto en PensionSustitucion_MPE.ORIGEN.
    /// El código numérico no lo muestra ningún archivo: es supuesto.
    /// </summary>
    public enum eOrigenPrestacionPen
    {
        OT = 1
    }
}
