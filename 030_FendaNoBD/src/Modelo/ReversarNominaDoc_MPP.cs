namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla REVERSARNOMINADOC_TPP (PEContexto): documento adjunto a un reverso de nómina.
    /// </summary>
    public class ReversarNominaDoc_MPP
    {
        public decimal CODREVERSONOMINADOC { get; set; }
        public decimal CODREVERSONOMINA { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
