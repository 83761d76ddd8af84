namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Grupo (GRUPO_TAH) al que pertenece un empleado (055 EmpleadoUC lo busca por CODALTERNO o por CODGRUPO).
    /// </summary>
    public class Grupo_MAH
    {
        public decimal CODGRUPO { get; set; }
        public string CODALTERNO { get; set; }
        public string GRUPO { get; set; }
    }
}
