/*
 * Form model for a cesantías request. SolicitudPrestacionCesantiasViewModel_TO holds the request's
 * codes and radicado, the employee's situation as display strings, and consent flags with their
 * texts. It also holds nested Empleado, SituacionLaboral, bank, InformacionCesantiasPignoradas,
 * beneficiary and InformacionVivienda objects, all created by the constructor.
 * BeneficiarioEducacion_TO describes one beneficiary with payment details, and the two small types
 * hold bank account data and a bank and MONTO pair.
 */
using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.PE.TO
{
    public class SolicitudPrestacionCesantiasViewModel_TO
    {
        /// <summary>
        /// The constructor creates every nested object and an empty beneficiary list, so a new
        /// instance can be read or filled without null checks. It also sets TipoSolicitudCesantias
        /// to ninguna explicitly instead of leaving the enum's default.
        /// </summary>
        public SolicitudPrestacionCesantiasViewModel_TO()
        {
            Empleado = new Empleado_MPE();
            SituacionLaboral = new SituacionLaboral_MIPE();
            TipoSolicitudCesantias = EnumTipoSolicitudCesantias_TO.ninguna;
            InformacionFinancieraAlternativa = new InformacionBancariaSolicitud_MPE();
            InformacionFinancieraTercero = new InfoBancariaTercero_MPE();
            InformacionCesantiasPignoradas = new InformacionCesantiasPignoradas_TO();
            BeneficiarioEducacion = new List<BeneficiarioEducacion_TO>();
            InformacionVivienda = new InformacionVivienda_MPE();
        }

        public decimal CODPROCESOPRESTACION { get; set; }

        public decimal CODPRESTACIONECONOMICA { get; set; }

        public string TIPOPRESTACION { get; set; }

        public string SUBTIPOPRESTACION { get; set; }

        public decimal CODTIPOTRAMITE { get; set; }

        public string TIPOTRAMITE { get; set; }

        /// <summary>
        /// CODRADICADO is a string, and FECHASOLICITUD is text rather than a DateTime.
        /// </summary>
        public string CODRADICADO { get; set; }

        public string RADICADO { get; set; }

        public string FECHASOLICITUD { get; set; }

        /// <summary>
        /// These descriptive fields are plain strings with no code beside them; ACTIVO is also a
        /// string rather than a bool.
        /// </summary>
        public string REGIMENCESANTIAS { get; set; }

        public string REGIMENPENSIONES { get; set; }

        public string CARGO { get; set; }

        public string NIVEL { get; set; }

        public string ACTIVO { get; set; }

        public string TIPONOMBRAMIENTO { get; set; }

        public string NOMBREESTABLECIMIENTO { get; set; }

        public string CIUDAD { get; set; }

        public string DEPARTAMENTO { get; set; }

        public bool CERTIFICAINFORMACION { get; set; }

        public string CERTIFICATEXTO { get; set; }

        public bool AUTORIZANOTIFICACION { get; set; }

        public string AUTORIZATEXTO { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal CODTIPOPRESTACION { get; set; }

        /// <summary>
        /// ESEDITAR and EsOrdenValido are bools, false on a new instance.
        /// </summary>
        public bool ESEDITAR { get; set; }

        public bool EsOrdenValido { get; set; }

        public Empleado_MPE Empleado { get; set; }

        public SituacionLaboral_MIPE SituacionLaboral { get; set; }

        public EnumTipoSolicitudCesantias_TO TipoSolicitudCesantias { get; set; }

        public List<BeneficiarioEducacion_TO> BeneficiarioEducacion { get; set; }

        public InformacionBancariaSolicitud_MPE InformacionFinancieraAlternativa { get; set; }

        public InfoBancariaTercero_MPE InformacionFinancieraTercero { get; set; }

        public InformacionCesantiasPignoradas_TO InformacionCesantiasPignoradas { get; set; }

        public InformacionVivienda_MPE InformacionVivienda { get; set; }
    }

    /// <summary>
    /// One education beneficiary of a request, keyed by CODBENEFICIARIOSOLICITUD and
    /// CODPRESTACIONECONOMICA: identity, third party and NIT, amount, bank account and payment
    /// outcome. FECHAINGRESO and VALOR are non-nullable, reading DateTime.MinValue and 0 when
    /// unset. PORCENTAJE, FECHANACIMIENTO, EDAD, the bank codes, FECHAPAGO, VALORREPORTADO and
    /// CODESTADOPAGO are nullable.
    /// </summary>
    public class BeneficiarioEducacion_TO
    {
        public decimal CODBENEFICIARIOSOLICITUD { get; set; }

        public decimal CODPRESTACIONECONOMICA { get; set; }

        public decimal CODTIPODOCUMENTO { get; set; }

        public string NUMDOCUMENTO { get; set; }

        public string NOMBRECOMPLETO { get; set; }

        public decimal CODPARENTESCO { get; set; }

        public decimal NITTERCERO { get; set; }

        public string NOMBRETERCERO { get; set; }

        public DateTime FECHAINGRESO { get; set; }

        public decimal VALOR { get; set; }

        public string NUMCUENTA { get; set; }

        public decimal? CODBANCO { get; set; }

        public string CODCUENTATIPO { get; set; }

        public decimal? PORCENTAJE { get; set; }

        public DateTime? FECHANACIMIENTO { get; set; }

        /// <summary>
        /// EDAD is stored apart from FECHANACIMIENTO; nothing here derives one from the other.
        /// </summary>
        public decimal? EDAD { get; set; }

        public string ESDEPENDIENTEECONOMICO { get; set; }

        public decimal? CODCIUDADBANCO { get; set; }

        /// <summary>
        /// TIPOPAGO and RESPUESTAPAGO are free strings, null until set.
        /// </summary>
        public string TIPOPAGO { get; set; }

        public string RESPUESTAPAGO { get; set; }

        public DateTime? FECHAPAGO { get; set; }

        public decimal? VALORREPORTADO { get; set; }

        public string EMAIL { get; set; }

        public decimal? CODESTADOPAGO { get; set; }
    }

    /// <summary>
    /// Bank account data with non-nullable codes, so an unset bank or account type reads 0;
    /// CODCUENTATIPO is a decimal here but a string in BeneficiarioEducacion_TO.
    /// </summary>
    public class InformacionFinanciera_TO
    {
        public decimal CODBANCO { get; set; }

        public decimal CODCUENTATIPO { get; set; }

        public string NUMCUENTA { get; set; }

        public string CUENTANOMINA { get; set; }
    }

    /// <summary>
    /// Bank code and MONTO, both decimals that read 0 on the instance the main constructor creates.
    /// </summary>
    public class InformacionCesantiasPignoradas_TO
    {
        public decimal CODBANCO { get; set; }

        public decimal MONTO { get; set; }
    }
}
