/*
 * Bundles two nullable decimals, a PensionSustitucion_TO list, one PensionadoOTDatos_TO beside a
 * list of the same type, and a PensionReconocidaPensionado; every member is null until a caller
 * sets it.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AccionEsquemaPensionadosResult_TO
    {
        public decimal? Basico { get; set; }
        public decimal? CodPensionTipo { get; set; }

        public System.Collections.Generic.List<PensionSustitucion_TO> PensionSustitucionLista { get; set; }


        public PensionadoOTDatos_TO PensionadoOTDatos { get; set; }

        public System.Collections.Generic.List<PensionadoOTDatos_TO> ListaPensionadoOTDatos { get; set; }

        public PensionReconocidaPensionado PensionReconocidaDatos { get; set; }



    }
}
