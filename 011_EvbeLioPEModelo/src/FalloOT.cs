/*
 * Carries the data of a court ruling attached to a request: the court, the process number, key
 * dates and the identity fields suffixed Demte.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class FalloOT
    {
        public decimal CodTipoFallo { get; set; }
        public string Juzgado { get; set; }
        public string NumProceso { get; set; }
        /// <summary>
        /// FechaEjecutoria, FechaCumplimiento and FechaMandamiento are non-nullable and read
        /// DateTime.MinValue when unset, whereas CodTipoDocumentoDemte, CodInstancia and
        /// FechaInstancia stay null.
        /// </summary>
        public DateTime FechaEjecutoria { get; set; }

        public decimal? CodTipoDocumentoDemte { get; set; }
        public string Nombre1Demte { get; set; }
        public string Nombre2Demte { get; set; }
        public string Apellido1Demte { get; set; }
        public string Apellido2Demte { get; set; }
        public string NumdocumentoDemte { get; set; }
        public DateTime FechaCumplimiento { get; set; }
        public DateTime FechaMandamiento { get; set; }
        public decimal? CodInstancia { get; set; }
        public DateTime? FechaInstancia { get; set; }

        public bool AplicaValorCostas { get; set; }
    }
}
