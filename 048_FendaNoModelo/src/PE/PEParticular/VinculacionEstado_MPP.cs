namespace FendaNo.Modelo.PE.PEParticular
{
    public class VinculacionEstado_MPP
    {
        public decimal CODVINCULACIONESTADO { get; set; }

        public string VINCULACIONESTADO { get; set; }
    }
}
