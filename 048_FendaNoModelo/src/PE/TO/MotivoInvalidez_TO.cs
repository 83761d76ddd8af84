/*
 * Pairs the CODMOTIVOINVALIDEZ key with its MOTIVOINVALIDEZ text; holds no logic.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class MotivoInvalidez_TO
    {
        public decimal CODMOTIVOINVALIDEZ { get; set; }
        public string MOTIVOINVALIDEZ { get; set; }
    }
}
