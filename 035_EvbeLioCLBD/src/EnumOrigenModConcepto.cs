namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Origen (columna Origen de las novedades) con que se marcan los conceptos modificados por una via dada;
    /// ImportarFormato marca las novedades cargadas por la importacion de formatos (NovOcasionalBD las activa o borra).
    /// </summary>
    public enum EnumOrigenModConcepto
    {
        ImportarFormato = 17
    }
}
