/*
 * Search filters for requests, where code and date are nullable so either can be left out, plus
 * the PeticionItem rows found.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class PeticionFiltroViewModel
    {
        public decimal? CodPeticion { get; set; }
        public string Peticion { get; set; }
        public DateTime? Fecha { get; set; }
        public string CODTIPOPETICION { get; set; }
        public string ESTADO { get; set; }

        public List<PeticionItem> ResultadoLista { get; set; }
    }
}
