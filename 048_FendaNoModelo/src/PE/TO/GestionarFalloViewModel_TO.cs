/*
 * Gathers, in one flat object, the data edited for a fallo: prestación and process codes,
 * radicación number and date, the decision and authorisation, beneficiary fields and apoderado
 * fields, plus nested Empleado and SituacionLaboral objects.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class GestionarFalloViewModel_TO
    {
        public decimal CodProcesoPrestacion { get; set; }

        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodPrestacionEconomicaRef { get; set; }
        public decimal CodTipoSolicitante { get; set; }
        public decimal CodEmpleado { get; set; }
        public string NumRadicacion { get; set; }
        public DateTime FechaRadicacion { get; set; }

        public string NumeroProceso { get; set; }

        public DateTime FechaEjecutoria { get; set; }
        public string DecisionFallo { get; set; }
        /// <summary>
        /// Autorizar and AutorizarTxt are separate properties; nothing here keeps the text in step
        /// with the bool.
        /// </summary>
        public bool Autorizar { get; set; }
        public string AutorizarTxt { get; set; }

        public string NombresBenef { get; set; }
        public string ApellidosBenef { get; set; }
        public decimal CodTipoIdentifBenef { get; set; }
        public string NumeroIdentBenef { get; set; }
        public decimal CodParentescoBenef { get; set; }
        /// <summary>
        /// Non-nullable dates such as FechaNacimientoBenef read as DateTime.MinValue when unset, so
        /// an unset date cannot be told apart from that value.
        /// </summary>
        public DateTime FechaNacimientoBenef { get; set; }
        public decimal CodDependienteEconomicoBenef { get; set; }

        public decimal CodTipoDocumentoApoderado { get; set; }
        public string Nombre1Apoderado { get; set; }
        public string Nombre2Apoderado { get; set; }
        public string Apellido1Apoderado { get; set; }
        public string Apellido2Apoderado { get; set; }
        public string NumDocumentoApoderado { get; set; }
        public string NumeroTarjetaApoderado { get; set; }

        public decimal CodTipoFallo { get; set; }

        public decimal CodEstadoPrestacion { get; set; }

        /// <summary>
        /// Both objects are created with the instance, so Empleado and SituacionLaboral are not
        /// null unless a caller assigns null.
        /// </summary>
        public Empleado_MPE Empleado { get; set; } = new Empleado_MPE();
        public SituacionLaboral_MIPE SituacionLaboral { get; set; } = new SituacionLaboral_MIPE();
    }
}
