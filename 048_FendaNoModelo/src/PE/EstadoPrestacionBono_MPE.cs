/*
 * One bono prestación state; ESESTADOFINAL is a string marker, and ORDENGESTION is a non-nullable
 * decimal that defaults to zero.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionBono_MPE
    {
        public decimal CODESTADOPRESTACIONBONO { get; set; }
        public string ESTADOPRESTACIONBONO { get; set; }
        public string ESESTADOFINAL { get; set; }
        public decimal ORDENGESTION { get; set; }
    }
}
