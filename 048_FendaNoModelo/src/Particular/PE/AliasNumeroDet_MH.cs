/*
 * Same shape as the HG transfer version: an alias number code, an entry code and an optional exit
 * code. The first two start as null through null!.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class AliasNumeroDet_MH
    {
        public string CODALIASNUMERO { get; set; } = null!;
        public string CODENTRADA { get; set; } = null!;
        public string? CODSALIDA { get; set; }
    }
}
