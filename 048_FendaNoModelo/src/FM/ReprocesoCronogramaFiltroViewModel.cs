/*
 * Carries a cronograma reprocess form: the cronograma fields, a file uploaded through ASP.NET
 * Core's IFormFile, option and voucher text, and the filter rows both as a string and as a
 * ReprocesoItem list that starts empty.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class ReprocesoCronogramaFiltroViewModel
    {
        public String CodCronogramaTexto { get; set; }
        public String Cronograma { get; set; }
        public Decimal? CodTipoCronograma { get; set; }
        public IFormFile Archivo { get; set; }
        public String Opcion { get; set; }
        public String Voucher { get; set; }
        public String FiltroListaString { get; set; }
        public List<ReprocesoItem> FiltroLista { get; set; } = new List<ReprocesoItem>();
    }
}
