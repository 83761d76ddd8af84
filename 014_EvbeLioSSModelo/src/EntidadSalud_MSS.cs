/*
 * Data class whose code is nullable; TIPOENTIDADEXPIDE1 is [NotMapped], so it is not loaded with
 * CODTIPOENTIDADEXPIDE and must be filled separately.
 */
namespace EvbeLio.SS.Modelo
{
    public class EntidadSalud_MSS
    {
        public decimal? CODENTIDADSALUD { get; set; }
        public string NIT { get; set; }
        public string ENTIDADSALUD { get; set; }
        public decimal? CODTIPOENTIDADEXPIDE { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TipoEntidadExpide_MSS TIPOENTIDADEXPIDE1 { get; set; }
    }
}
