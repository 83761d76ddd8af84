/*
 * View model for a cesantías request form. It gathers the request and procedure data, the
 * employee, their work situation, certification and notification consent, alternative and
 * third-party bank data, pledged cesantías, education beneficiaries, housing data and withdrawal
 * data. Nested objects and the beneficiary list start out created, so a view can bind to them
 * before anything loads.
 */
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class SolicitudPrestacionCesantiasViewModel
    {
        public decimal CODPROCESOPRESTACION { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string SUBTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string CODRADICADO { get; set; }
        public string RADICADO { get; set; }
        /// <summary>
        /// Held as a string, so it keeps whatever date format the filler used.
        /// </summary>
        public string FECHASOLICITUD { get; set; }
        public Empleado Empleado { get; set; } = new Empleado();
        public string REGIMENCESANTIAS { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public string CARGO { get; set; }
        public string NIVEL { get; set; }
        public string ACTIVO { get; set; }
        public string TIPONOMBRAMIENTO { get; set; }
        public string NOMBREESTABLECIMIENTO { get; set; }
        public string CIUDAD { get; set; }
        public string DEPARTAMENTO { get; set; }
        /// <summary>
        /// Each consent flag has a matching text field, so the view can show the wording next to
        /// the checkbox.
        /// </summary>
        public bool CERTIFICAINFORMACION { get; set; }
        public string CERTIFICATEXTO { get; set; }
        public bool AUTORIZANOTIFICACION { get; set; }
        public string AUTORIZATEXTO { get; set; }
        public SituacionLaboral_MPE SituacionLaboral { get; set; } = new SituacionLaboral_MPE();
        /// <summary>
        /// Defaults to NA, so a request with no type chosen still holds a defined value.
        /// </summary>
        public EnumTipoSolicitudCesantias TipoSolicitudCesantias { get; set; } = EnumTipoSolicitudCesantias.NA;
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public bool ESEDITAR { get; set; }
        public InformacionBancariaSolicitud_MPE InformacionFinancieraAlternativa { get; set; } = new InformacionBancariaSolicitud_MPE();
        public InfoBancariaTercero_MPE InformacionFinancieraTercero { get; set; } = new InfoBancariaTercero_MPE();
        public InformacionCesantiasPignoradas InformacionCesantiasPignoradas { get; set; } = new InformacionCesantiasPignoradas();
        /// <summary>
        /// Starts empty, so a request without beneficiaries has a list with no items rather than
        /// null.
        /// </summary>
        public List<BeneficiarioEducacion> BeneficiarioEducacion { get; set; } = new List<BeneficiarioEducacion>();
        public bool EsOrdenValido { get; set; }
        public string Mensaje1 { get; set; }
        public string MensajeEstado { get; set; }
        public InformacionVivienda_MPE InformacionVivienda { get; set; } = new InformacionVivienda_MPE();
        public string USUARIODESISTE { get; set; }
        /// <summary>
        /// Nullable and paired with USUARIODESISTE; both stay unset for a request that was not
        /// withdrawn.
        /// </summary>
        public DateTime? FECHADESISTE { get; set; }
    }
}
