namespace FendaNo.Modelo.PE.PEParticular
{
    public class VinculacionNovedad_MPP
    {
        public decimal CODVINCULACIONNOVEDAD { get; set; }

        public string VINCULACIONNOVEDAD { get; set; }

        public decimal VINCULACIONNOVEDADTIPO { get; set; }
    }
}
