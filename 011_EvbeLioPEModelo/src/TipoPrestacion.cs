namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tipos de prestación con que SolicitudPrestacionCesantiasPrc valida los beneficiarios; los códigos
    /// son los que la otra versión de esa validación compara (5, 7, 30 y 7).
    /// </summary>
    public enum TipoPrestacion
    {
        CesantiasDefinitiva = 5,
        CesantiasFideicomiso = 7,
        PrestacionParcialVivienda = 30,
        PrestacionParcialLeyEducacion = 7
    }
}
