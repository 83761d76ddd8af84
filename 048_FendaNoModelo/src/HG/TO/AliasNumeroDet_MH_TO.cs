/*
 * Links an alias number code to an entry code and an optional exit code. The two required strings
 * start as null through null!, so they need values before use.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.HG.TO
{
    public class AliasNumeroDet_MH_TO
    {
        public string CODALIASNUMERO { get; set; } = null!;
        public string CODENTRADA { get; set; } = null!;
        public string? CODSALIDA { get; set; }
    }
}
