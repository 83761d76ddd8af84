/*
 * Row and view shapes around Vinculacion records, with no behaviour. Vinculacion_MPP and
 * Vinculacion_M share most header columns, VinculacionDet_MPP holds detail rows with date ranges,
 * and Vinculacion_E, Vinculacion_MUVPP, Vinculacion_MVPP and VinculacionDet_VIPP are flattened
 * shapes that put text beside codes. Vinculacion_MPP_View wraps one Vinculacion_MPP with extra
 * bool and text values. VinDetLog_MPP records a message against a CODVINDETACCION from
 * VinDetAccion_MPP, two small classes hold a previous and a new Mesada, and ResponseAjax is a
 * success, message and payload envelope.
 */
using EvbeLio.GE.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Detail row carrying CODEMPLEADO, NUMVINCULACION and its own VINCULACIONDET number.
    /// Non-nullable decimals read as 0 when unset, so an unset field cannot be told from a real
    /// zero; the nullable fields can hold null instead.
    /// </summary>
    public class VinculacionDet_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// Both dates are nullable, so a detail row can exist without a start or an end.
        /// </summary>
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public decimal CODFRECUENCIA { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public decimal BASICO { get; set; }
        public decimal CODTURNO { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
        public string CODENCARGO { get; set; }
        /// <summary>
        /// A missing BASICO reads as 0, but a missing BASICOENCARGO reads as null.
        /// </summary>
        public decimal? BASICOENCARGO { get; set; }
        public decimal CODGRUPORIESGO { get; set; }
        public decimal? CODSUCURSAL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string MANEJAPUNTOS { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODAREA { get; set; }
        public decimal CODCIUDADUBICACIONLABORAL { get; set; }
        public decimal TIPOREG { get; set; }
        public decimal? REFNUMVINCULACION { get; set; }
        public decimal REALVINCULACIONDET { get; set; }
        public decimal? REFVINCULACIONDET { get; set; }
        public decimal? CODAREAEDUCATIVA { get; set; }
        public decimal? CODNIVELEDUCACION { get; set; }
        public decimal? CODNIVELDICTA { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string OBS { get; set; }
        /// <summary>
        /// CODACTOADMINISTRATIVO is nullable here but not in VinculacionDet_VIPP, so a null code
        /// has no place there without a default.
        /// </summary>
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// FECHACREACION cannot be null and reads as DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal HORASTRAB { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }
        public decimal? ORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public string GRADO { get; set; }
        public string GRADOENCARGO { get; set; }
        public DateTime? FECHAINILIQ { get; set; }
        public DateTime? FECHAFINLIQ { get; set; }
        public DateTime? FECHALIQRETROACTIVO { get; set; }
        public string OTRAAREAEDUCATIVATECNICA { get; set; }
        public string CODDEPENDENCIAENCARGO { get; set; }
        public string CODCENTROCOSTOENCARGO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODOCURRENCIA { get; set; }
        public decimal? CODOCURRENCIAREF { get; set; }
        /// <summary>
        /// No range is enforced on PORCENTAJE.
        /// </summary>
        public decimal? PORCENTAJE { get; set; }
    }

    /// <summary>
    /// Code and text lookup pair, with the code kept as decimal.
    /// </summary>
    public class VinculacionEstado_MPP
    {
        public decimal CODVINCULACIONESTADO { get; set; }
        public string VINCULACIONESTADO { get; set; }
    }

    /// <summary>
    /// Code and text lookup pair; VinculacionDet_MPP.CODVINCULACIONNOVEDAD uses the same code name.
    /// </summary>
    public class VinculacionNovedad_MPP
    {
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public string VINCULACIONNOVEDAD { get; set; }
    }

    /// <summary>
    /// Display row with the employee name, category, calendar and vacation values already as
    /// strings rather than codes.
    /// </summary>
    public class Vinculacion_E
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string EMPLEADO { get; set; }
        public string CATEGORIA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        /// <summary>
        /// FECHAINGRESONOMINA and RETIROFECHA are nullable, while FECHAINGRESOEMPRESA is not.
        /// </summary>
        public DateTime? FECHAINGRESONOMINA { get; set; }
        public string ESTAOO { get; set; }
        public string CALENDARIO { get; set; }
        public string VACACIONES { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        /// <summary>
        /// EsHistorico starts false and changes only when a caller sets it.
        /// </summary>
        public bool EsHistorico { get; set; } = false;
    }

    /// <summary>
    /// Header columns for one CODEMPLEADO and NUMVINCULACION pair, grouped as nombramiento,
    /// posesion, continuidad and retiro sets of code, date and number fields.
    /// </summary>
    public class Vinculacion_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// Both ingreso dates cannot be null here, while Vinculacion_E and Vinculacion_MUVPP allow
        /// a null FECHAINGRESONOMINA; unset values read as DateTime.MinValue.
        /// </summary>
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        /// <summary>
        /// CONTINUIDAD, RETIROCONFIRMADO, RETIRODESLIGAR and PROCESOINCREMENTO are char, so an
        /// unset value is '\0', not a letter; Vinculacion_M holds the same four as strings, and
        /// Vinculacion_MPP_View has bool properties for three of them.
        /// </summary>
        public char CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        public char RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public char RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public DateTime? FECHAPREESCRIPCION { get; set; }
        public char PROCESOINCREMENTO { get; set; }
        public DateTime? FECHAEJECUTORIA { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        /// <summary>
        /// These last three fields have no counterpart in Vinculacion_M, so a copy into that class
        /// has nowhere to put them.
        /// </summary>
        public decimal? CODACTOADMTIPOREVOC { get; set; }
        public DateTime? FECHACTOADMINREVO { get; set; }
        public string ACTOADMINNUMEROREVO { get; set; }


        /// <summary>
        /// NotMapped keeps esHistorico out of the database mapping: it is never read from or
        /// written to a column and starts false for each new instance.
        /// </summary>
        [NotMapped]
        public bool esHistorico { get; set; } = false;
    }

    /// <summary>
    /// Wraps one Vinculacion_MPP, which stays null until assigned, with extra values: nullable
    /// FechaAfiliacionNombramiento and TipoServicio, a Modo string and bool flags that all start
    /// false.
    /// </summary>
    public class Vinculacion_MPP_View {
        public Vinculacion_MPP vinculacion_MPP { get; set; }
        public DateTime? FechaAfiliacionNombramiento { get; set; }

        public int? TipoServicio { get; set; }

        public string Modo { get; set; }

        public bool Historico { get; set; } = false;

        public bool MarcarLiq { get; set; } = false;

        /// <summary>
        /// These bools share names with char columns of Vinculacion_MPP but are separate values;
        /// nothing in this class keeps them in step with vinculacion_MPP.
        /// </summary>
        public bool RETIROCONFIRMADO { get; set; } = false;
        public bool RETIRODESLIGAR { get; set; } = false;

        public bool CONTINUIDAD { get; set; } = false;

        public bool CheckContinuidad { get; set; } = false;

        //Campos novedad prestaciones sociales
        public string NombreEmpleado { get; set; }
        public string CausaRetiroText { get; set; }

        public string ProcesoIncrementoCod { get; set; }

    }

    /// <summary>
    /// Result envelope with a Success flag that defaults to false, Message text and an untyped Data
    /// payload that receivers must cast.
    /// </summary>
    public class ResponseAjax
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }

    /// <summary>
    /// Same header columns as Vinculacion_MPP up to FECHAFALLECIMIENTO, but the four flag columns
    /// are strings, which can hold null or any length instead of one char.
    /// </summary>
    public class Vinculacion_M
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        public string CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public string RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public DateTime? FECHAPREESCRIPCION { get; set; }
        public string PROCESOINCREMENTO { get; set; }
        public DateTime? FECHAEJECUTORIA { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        /// <summary>
        /// Same NotMapped esHistorico as in Vinculacion_MPP, kept out of the mapping and starting
        /// false.
        /// </summary>
        [NotMapped]
        public bool esHistorico { get; set; } = false;
    }
    /// <summary>
    /// Display shape of a detail row with novedad and acto administrativo text beside their codes;
    /// CODVINCULACIONNOVEDAD is nullable and CODACTOADMINISTRATIVO is not, the reverse of
    /// VinculacionDet_MPP.
    /// </summary>
    public class VinculacionDet_VIPP
    {
        public string VINCULACIONNOVEDAD { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODACTOADMINISTRATIVO { get; set; }
        public decimal TIPOREG { get; set; }
        public decimal CODESQUEMA { get; set; }
    }
    /// <summary>
    /// Wide display row pairing codes with their text, such as VINCULACIONCATEGORIA,
    /// VINCULACIONESTADO, CAUSARETIRO and EMPRESATRASLADO. Most numeric fields are non-nullable
    /// decimals even where Vinculacion_MPP uses decimal?, so they cannot hold null and an absent
    /// code has to become 0.
    /// </summary>
    public class Vinculacion_MUVPP
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// FECHAINGRESONOMINA is nullable but FECHAINGRESOEMPRESA is not, the same split as in
        /// Vinculacion_E.
        /// </summary>
        public DateTime? FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public string VINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public string VINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public string VACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public string CALENDARIO { get; set; }
        public decimal NOMBRAMIENTOACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        /// <summary>
        /// NOMBRAMIENTONUMERO, POSESIONNUMERO and RETIRONUMEROACTOADMINISTRATIVO are decimal here
        /// but string in Vinculacion_MPP, so text with letters does not fit and leading zeros are
        /// lost, as "007" becomes 7.
        /// </summary>
        public decimal NOMBRAMIENTONUMERO { get; set; }
        public decimal POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public decimal POSESIONNUMERO { get; set; }
        public string CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public decimal RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal CODCAUSARETIRO { get; set; }
        public string CAUSARETIRO { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal DETORIGEN { get; set; }
        public decimal DETORIGEN2 { get; set; }
        public decimal ORIGEN { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public decimal CODCONTINUIDADMOTIVO { get; set; }
        public string CONTINUIDADMOTIVO { get; set; }
        public decimal CODEMPRESACONTINUIDAD { get; set; }
        public string EMPRESACONTINUIDAD { get; set; }
        public decimal CODEMPRESATRASLADO { get; set; }
        public string EMPRESATRASLADO { get; set; }
        public string RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal OPCIONES { get; set; }
    }
    /// <summary>
    /// Short listing row: a NUMVINCULACION with its VINCULACION text, plus CODEMPLEADO and
    /// CODVINCULACIONESTADO.
    /// </summary>
    public class Vinculacion_MVPP
    {
        public decimal NUMVINCULACION { get; set; }
        public string VINCULACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
    }
    /// <summary>
    /// Action lookup with a decimal code and text; VinDetLog_MPP.CODVINDETACCION uses the same code
    /// name.
    /// </summary>
    public class VinDetAccion_MPP
    {
        public decimal CODVINDETACCION { get; set; }
        public string VINDETACCION { get; set; }
    }
    /// <summary>
    /// Holds a previous and a new Mesada side by side.
    /// </summary>
    public class VinDetAccion_CambioMesada {
        public decimal MesadaAnterior{ get; set; }
        public decimal Mesada{ get; set; }
    }
    /// <summary>
    /// Same two decimals as VinDetAccion_CambioMesada, but a distinct type, so the two cannot be
    /// used in place of each other without copying.
    /// </summary>
    public class VinDetAccion_MesadaSuperaMonto {
        public decimal MesadaAnterior { get; set; }
        public decimal Mesada { get; set; }
    }    
    /// <summary>
    /// Log row linking an action code to a NUMVINCULACION and VINCULACIONDET pair, with a message,
    /// the user and a required FECHA.
    /// </summary>
    public class VinDetLog_MPP
    {
        public decimal CODVINDETLOG { get; set; }
        public decimal CODVINDETACCION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string MENSAJE { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
    }
}
