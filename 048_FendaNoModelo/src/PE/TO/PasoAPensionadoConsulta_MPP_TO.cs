/*
 * Holds a CODPASOAPENSIONADOCONSULTA code with its name, CONSULTA text and two more strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoConsulta_MPP_TO
    {
        public decimal CODPASOAPENSIONADOCONSULTA { get; set; }
        /// <summary>
        /// The null! initializers only silence nullable warnings; these strings are still null at
        /// runtime until assigned.
        /// </summary>
        public string PASOAPENSIONADOCONSULTA { get; set; } = null!;
        public string CONSULTA { get; set; } = null!;
        public string MULTIPLESREGISTROS { get; set; } = null!;
        public string TIPOORIGEN { get; set; } = null!;
    }
}
