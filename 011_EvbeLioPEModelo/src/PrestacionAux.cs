/*
 * Holds optional auxilio data. The capacity percentage is a string here, unlike the decimal kept
 * in PensionOT, so moving it across needs parsing.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionAux
    {
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAOCURRENCIAEVENTO { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }

        public string PORCENTAJECAPACIDADLABORAL { get; set; }

        public decimal? CODCAUSAFALLECIMIENTO { get; set; }

        public decimal? VALORFACTURA { get; set; }
    }
}
