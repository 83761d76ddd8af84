/*
 * One benefit row with type, status, FECHAPORVENCER and FECHAACTUAL; every field is nullable.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public partial class AlertaTiempos
    {
        public decimal? CODPRESTACIONECONOMICA {get; set;}
        public string? TIPOPRESTACION {get; set;}
        public string? ESTADOPRESTACION {get; set;}
        public DateTime? FECHAPORVENCER {get; set;}
        public DateTime? FECHAACTUAL {get; set;}

    }
}
