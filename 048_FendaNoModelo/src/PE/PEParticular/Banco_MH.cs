/*
 * Describes one bank, with its codes under several external schemes held as strings. BANCONIT and
 * DIGITOVERIFICACION are non-nullable decimals, while CANTIDADDIGITOSVALIDA is text and must be
 * parsed before any numeric use.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Banco_MH
    {

        public decimal CODBANCO { get; set; }
        public string BANCO { get; set; }
        public string DIRECCION { get; set; }
        public string CODBANCOCAJASOCIAL { get; set; }
        public string CODBANCOPOPULAR { get; set; }
        public string CODSUPERBANCARIA { get; set; }
        public string CODACH { get; set; }
        public decimal BANCONIT { get; set; }
        public decimal DIGITOVERIFICACION { get; set; }
        public string CODBANCOLOMBIA { get; set; }
        public string CANTIDADDIGITOSVALIDA { get; set; }
        


    }
}
