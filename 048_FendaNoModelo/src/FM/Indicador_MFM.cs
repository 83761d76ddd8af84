/*
 * One indicator with a decimal code, name, description and a DATOS string, plus an optional update
 * time that stays null when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class Indicador_MFM
    {
        public decimal CODINDICADOR { get; set; }
        public string INDICADOR { get; set; }
        public string DESCRIPCION { get; set; }
        public string DATOS { get; set; }
        public DateTime? FECHAACTUALIZACION { get; set; }
    }
}
