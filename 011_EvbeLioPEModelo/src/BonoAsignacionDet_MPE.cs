/*
 * Plain record linking a CODPRESTACION to a CODBONOASIGNACION with two user strings and a date;
 * FECHA is non-nullable and reads as DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
   public class BonoAsignacionDet_MPE
    {
        

        public decimal CODPRESTACION { get; set; }     
            
        public decimal CODBONOASIGNACION { get; set; }     
            
        public string USUARIO { get; set; }     
            
        public DateTime FECHA { get; set; }     
            
        public string USUARIOASIGNA { get; set; }    
    }
}
