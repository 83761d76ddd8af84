/*
 * Holds a decimal code, a name and an email string; EMAIL is not checked here.
 */
using FendaNo.Comun;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class FondoPrivado_MPE
    {
        public decimal CODFONDOPRIVADO { get; set; }
        public string FONDOPRIVADO { get; set; }
        public string EMAIL { get; set; }
    }
}
