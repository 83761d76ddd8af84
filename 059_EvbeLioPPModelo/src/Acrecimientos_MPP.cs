/*
 * Holds one acrecimiento row for an employee and a vinculación number: reason and novedad codes,
 * the previous and applied percentages, confirmation fields, and start, optional end and creation
 * dates.
 */
using System;


namespace EvbeLio.PP.Modelo
{
    public class Acrecimientos_MPP
    {

         public decimal CODACRECIMIENTO { get; set; }
         public decimal CODEMPLEADO { get; set; }
         public decimal NUMVINCULACION { get; set; }
         public decimal CODMOTIVOACRECIMIENTO { get; set; }
         public decimal CODNOVEDAD { get; set; }
         public decimal PORCENTAJEANTERIOR { get; set; }
         public decimal PORCENTAJEAPLICADO { get; set; }
         public  string OBSERVACIONES { get; set; }
         public string CONFIRMADO { get; set; }
         public string USUARIOCONFIRMADO { get; set; }
         public decimal? CODPENSIONDOCUMENTO { get; set; }
         /// <summary>
         /// FECHACONFIRMADO, FECHAFIN and CODPENSIONDOCUMENTO may be null. FECHAINI and
         /// FECHACREACION are plain DateTime, so they read DateTime.MinValue when never set.
         /// </summary>
         public DateTime? FECHACONFIRMADO { get; set; }
         public string USUARIOASIGNADO { get; set; }
         public DateTime FECHAINI { get; set; }
         public DateTime? FECHAFIN { get; set; }
         public string USUARIOCREACION { get; set; }
         public DateTime FECHACREACION { get; set; }
    }
}
