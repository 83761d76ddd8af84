/*
 * Pairs a decimal CODPLANTAVIABILIZADATIPO code with its PLANTAVIABILIZADATIPO text.
 */
namespace EvbeLio.EO.Modelo
{
    public class PlantaViabilizadaTipo_MH
    {
        public decimal CODPLANTAVIABILIZADATIPO { get; set; }
        public string PLANTAVIABILIZADATIPO { get; set; }
    }
}
