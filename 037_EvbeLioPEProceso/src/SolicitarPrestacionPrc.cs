/*
 * Loads, filters, creates, updates and deletes benefit requests (prestaciones económicas), and
 * reads their state history, attachments and related employee data. Every database call goes
 * through the SolicitarPrestacionBD and ArchivoSolicitudBD helpers created on the motor the class
 * receives. Seleccionar, SeleccionarSimple and CargarInformacionDocente copy one row into the
 * public properties, and later calls such as EsTiempoMinimoValido and ObtenerEdad read those
 * properties. Before each write, text input is turned into values or DBNull. Insertar and
 * Actualizar run inside a transaction on Motor that is rolled back on any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using Newtonsoft.Json;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Holds the request as public properties, so an instance carries state between calls: the
    /// values left by the last Seleccionar are what EsTiempoMinimoValido and ObtenerEdad work on.
    /// </summary>
    public  class SolicitarPrestacionPrc : BasePrc
    {
        ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Does the main request queries and writes, and also holds the last loaded table in
        /// DataSource and DataSourceInformacionDocente, which the Seleccionar methods read right
        /// after their query.
        /// </summary>
        SolicitarPrestacionBD bdSolicitarPrestacion;
        /// <summary>
        /// Used only by Insertar, to link uploaded files to a new request inside the same
        /// transaction.
        /// </summary>
        ArchivoSolicitudBD bdArchivoSolicitud;

        #region Propiedades

        /// <summary>
        /// Holds the columns of one PrestacionEconomica_TPE row once Seleccionar or
        /// SeleccionarSimple has run; the value stays zero on a fresh instance.
        /// </summary>
        public decimal CodPrestacionEconomica{get;set;}
        public string NumeroSolicitud{get;set;}
        public DateTime FechaSolicitud{get;set;}
        public string NumeroNURF{get;set;}
        /// <summary>
        /// Each Is...Null flag is set from its column's null check, because the decimal, DateTime
        /// or string property beside it keeps its old value when the column is null.
        /// </summary>
        public bool IsNumeroNURFNull{get;set;}
        public DateTime FechaNURF{get;set;}
        public bool IsFechaNURFNull{get;set;}
        public decimal CodTipoPrestacion{get;set;}
        /// <summary>
        /// Not a column of the row: it is looked up from CodTipoPrestacion with a separate query
        /// while the row is loaded.
        /// </summary>
        public decimal CodTipoPrestacionPadre{get;set;}
        public decimal CodClasificacion{get;set;}
        public decimal CodEmpleado{get;set;}
        public decimal CodTipoSolicitante{get;set;}
        public decimal CodSolicitante{get;set;}
        public string Solicitante{get;set;}
        public string UsuarioAsignado{get;set;}
        public bool IsUsuarioAsignadoNull{get;set;}
        public string Observaciones{get;set;}
        public bool IsObservacionesNull{get;set;}
        public decimal CodTipoFuncionario{get;set;}
        public decimal CodMotivoSolicitud{get;set;}
        public bool IsCodMotivoSolicitudNull{get;set;}
        public decimal MontoSolicitado{get;set;}
        public bool IsMontoSolicitadoNull{get;set;}
        /// <summary>
        /// Filled from the row but written only by ActualizarInformacionGestion, not by Insertar or
        /// Actualizar.
        /// </summary>
        public decimal Edad { get; set; }
        public bool IsEdadNull { get; set; }
        public DateTime FechaStatus { get; set; }
        public bool IsFechaStatusNull { get; set; }

        /// <summary>
        /// Notification data has no Is...Null flags; a null column leaves the property unchanged,
        /// so callers cannot tell a null column from an earlier value.
        /// </summary>
        public decimal CodTipoTercero { get; set; }
        public decimal CodLugarNotificacion { get; set; }
        public string Direccion { get; set; }
        public string Telefono { get; set; }
        public string Movil { get; set; }
        public string Email { get; set; }
        public decimal CodCiudad { get; set; }
        public string CodPostal { get; set; }
        public string ObsDatosNotificacion { get; set; }
        public string LugarNotificacionOtro { get; set; }

        /// <summary>
        /// The ID_ properties and Cargo are filled only by CargarInformacionDocente, separately
        /// from the request row, and keyed by employee code.
        /// </summary>
        public decimal ID_CodEmpleado { get; set; }
        public string ID_TipoVinculacion { get; set; }
        public bool IsTipoVinculacionNull { get; set; }
        public string ID_RegimenPensiones { get; set; }
        public bool IsRegimenPensionesNull { get; set; }
        public string ID_RegimenCesantias { get; set; }
        public bool IsRegimenCesantiasNull { get; set; }
        public string ID_ConPasivo { get; set; }
        public bool IsConPasivoNull { get; set; }
        public string ID_SituadoFiscal { get; set; }
        public bool IsSituadoFiscalNull { get; set; }
        public string Cargo { get; set; }
        public string ID_Grado { get; set; }



        #endregion

        #region Constructores

        /// <summary>
        /// Constructor base
        /// </summary>
        /// <param name="motor"></param>
        public SolicitarPrestacionPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            // All three helpers are created on the same motor as the base class, so
            // Motor.BeginTransaction in Insertar and Actualizar covers their calls.
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdSolicitarPrestacion = new SolicitarPrestacionBD(motor);
            bdArchivoSolicitud = new ArchivoSolicitudBD(motor);

        }

        #endregion

        #region Métodos principales

        /// <summary>
        /// Set true only when the last Seleccionar or SeleccionarSimple found exactly one row; zero
        /// or several rows give false without clearing the properties.
        /// </summary>
        public bool Existe{get;set;}
        public void Seleccionar(decimal codPrestacionEconomica)
        {
            // Full load; the second argument separates it from SeleccionarSimple, which then maps
            // the table into the properties in the same way.
            bdSolicitarPrestacion.Seleccionar(codPrestacionEconomica, true);
            EvbeLio.PE.BD.SolicitarPrestacionDs.PrestacionEconomica_TPEDataTable dt =
                bdSolicitarPrestacion.DataSource;
            // A count other than one counts as not found, even when several rows match.
            if (dt.Rows.Count == 1)
            {
                // A row that is not of the typed row class becomes null here, and the next line
                // would then throw.
                SolicitarPrestacionDs.PrestacionEconomica_TPERow row = dt.Rows[0] as SolicitarPrestacionDs.PrestacionEconomica_TPERow;
                this.CodPrestacionEconomica = row.CodPrestacionEconomica;
                if(!row.IsNumeroSolicitudNull())
                    this.NumeroSolicitud = row.NumeroSolicitud;
                if(!row.IsFechaSolicitudNull())
                    this.FechaSolicitud = row.FechaSolicitud;

                // The flag is stored first and then guards the copy, so the property and its flag
                // always agree for this row.
                this.IsNumeroNURFNull = row.IsNumeroNURFNull();
                if (!this.IsNumeroNURFNull)
                    this.NumeroNURF = row.NumeroNURF;
                this.IsFechaNURFNull = row.IsFechaNURFNull();
                if (!this.IsFechaNURFNull)
                    this.FechaNURF = row.FechaNURF;

                this.CodTipoPrestacion = row.CodTipoPrestacion;
                // Adds one more database round trip on every load to find the parent benefit type.
                this.CodTipoPrestacionPadre = bdSolicitarPrestacion.ObtenerCodTipoPrestacionPadre(this.CodTipoPrestacion);
                if(!row.IsCodClasificacionNull())
                    this.CodClasificacion = row.CodClasificacion;
                this.CodEmpleado = row.CodEmpleado;
                this.CodTipoSolicitante = row.CodTipoSolicitante;
                this.CodSolicitante = row.CodSolicitante;
                this.Solicitante = row.Solicitante;

                this.IsUsuarioAsignadoNull = row.IsUsuarioAsignadoNull();
                if(!this.IsUsuarioAsignadoNull)
                    this.UsuarioAsignado = row.UsuarioAsignado;
                this.IsObservacionesNull = row.IsObservacionesNull();
                if (!this.IsObservacionesNull)
                    this.Observaciones = row.Observaciones;
                if(!row.IsCodTipoFuncionarioNull())
                    this.CodTipoFuncionario = row.CodTipoFuncionario;

                this.IsCodMotivoSolicitudNull = row.IsCodMotivoSolicitudNull();
                if(!this.IsCodMotivoSolicitudNull)
                    this.CodMotivoSolicitud = row.CodMotivoSolicitud;
                this.IsMontoSolicitadoNull = row.IsMontoSolicitadoNull();
                if (!this.IsMontoSolicitadoNull)
                    this.MontoSolicitado = row.MontoSolicitado;
                this.IsEdadNull = row.IsEdadNull();
                if(!this.IsEdadNull)
                    this.Edad = row.Edad;
                this.IsFechaStatusNull = row.IsFechaStatusNull();
                if(!this.IsFechaStatusNull)
                    this.FechaStatus = row.FechaStatus;

                if(!row.IsCodTipoTerceroNull())
                    this.CodTipoTercero = row.CodTipoTercero;
                if(!row.IsCodLugarNotificacionNull())
                    this.CodLugarNotificacion = row.CodLugarNotificacion;
                if(!row.IsDireccionNull())
                    this.Direccion = row.Direccion;
                if(!row.IsTelefonoNull())
                    this.Telefono = row.Telefono;
                if(!row.IsMovilNull())
                    this.Movil = row.Movil;
                if(!row.IsEmailNull())
                    this.Email = row.Email;
                if(!row.IsCodCiudadNull())
                    this.CodCiudad = row.CodCiudad;
                if(!row.IsCodPostalNull())
                    this.CodPostal = row.CodPostal;
                if(!row.IsObsDatosNotificacionNull())
                    this.ObsDatosNotificacion = row.ObsDatosNotificacion;
                if(!row.IsLugarNotificacionOtroNull())
                    this.LugarNotificacionOtro = row.LugarNotificacionOtro;

                // Set last, so Existe is only true once every property copy above has succeeded.
                this.Existe = true;
            }
            else
                this.Existe = false;
        }

        /// <summary>
        /// Maps the row the same way as Seleccionar; only the BD query differs, and
        /// ObtenerDatosPrestacion uses that same query without touching the properties.
        /// </summary>
        public void SeleccionarSimple(decimal codPrestacionEconomica)
        {
            bdSolicitarPrestacion.SeleccionarSimple(codPrestacionEconomica);
            EvbeLio.PE.BD.SolicitarPrestacionDs.PrestacionEconomica_TPEDataTable dt =
                bdSolicitarPrestacion.DataSource;
            if (dt.Rows.Count == 1)
            {
                SolicitarPrestacionDs.PrestacionEconomica_TPERow row = dt.Rows[0] as SolicitarPrestacionDs.PrestacionEconomica_TPERow;
                this.CodPrestacionEconomica = row.CodPrestacionEconomica;
                if (!row.IsNumeroSolicitudNull())
                    this.NumeroSolicitud = row.NumeroSolicitud;
                if (!row.IsFechaSolicitudNull())
                    this.FechaSolicitud = row.FechaSolicitud;

                this.IsNumeroNURFNull = row.IsNumeroNURFNull();
                if (!this.IsNumeroNURFNull)
                    this.NumeroNURF = row.NumeroNURF;
                this.IsFechaNURFNull = row.IsFechaNURFNull();
                if (!this.IsFechaNURFNull)
                    this.FechaNURF = row.FechaNURF;

                this.CodTipoPrestacion = row.CodTipoPrestacion;
                this.CodTipoPrestacionPadre = bdSolicitarPrestacion.ObtenerCodTipoPrestacionPadre(this.CodTipoPrestacion);
                if (!row.IsCodClasificacionNull())
                    this.CodClasificacion = row.CodClasificacion;
                this.CodEmpleado = row.CodEmpleado;
                this.CodTipoSolicitante = row.CodTipoSolicitante;
                this.CodSolicitante = row.CodSolicitante;
                this.Solicitante = row.Solicitante;

                this.IsUsuarioAsignadoNull = row.IsUsuarioAsignadoNull();
                if (!this.IsUsuarioAsignadoNull)
                    this.UsuarioAsignado = row.UsuarioAsignado;
                this.IsObservacionesNull = row.IsObservacionesNull();
                if (!this.IsObservacionesNull)
                    this.Observaciones = row.Observaciones;
                if (!row.IsCodTipoFuncionarioNull())
                    this.CodTipoFuncionario = row.CodTipoFuncionario;

                this.IsCodMotivoSolicitudNull = row.IsCodMotivoSolicitudNull();
                if (!this.IsCodMotivoSolicitudNull)
                    this.CodMotivoSolicitud = row.CodMotivoSolicitud;
                this.IsMontoSolicitadoNull = row.IsMontoSolicitadoNull();
                if (!this.IsMontoSolicitadoNull)
                    this.MontoSolicitado = row.MontoSolicitado;
                this.IsEdadNull = row.IsEdadNull();
                if (!this.IsEdadNull)
                    this.Edad = row.Edad;
                this.IsFechaStatusNull = row.IsFechaStatusNull();
                if (!this.IsFechaStatusNull)
                    this.FechaStatus = row.FechaStatus;

                if (!row.IsCodTipoTerceroNull())
                    this.CodTipoTercero = row.CodTipoTercero;
                if (!row.IsCodLugarNotificacionNull())
                    this.CodLugarNotificacion = row.CodLugarNotificacion;
                if (!row.IsDireccionNull())
                    this.Direccion = row.Direccion;
                if (!row.IsTelefonoNull())
                    this.Telefono = row.Telefono;
                if (!row.IsMovilNull())
                    this.Movil = row.Movil;
                if (!row.IsEmailNull())
                    this.Email = row.Email;
                if (!row.IsCodCiudadNull())
                    this.CodCiudad = row.CodCiudad;
                if (!row.IsCodPostalNull())
                    this.CodPostal = row.CodPostal;
                if (!row.IsObsDatosNotificacionNull())
                    this.ObsDatosNotificacion = row.ObsDatosNotificacion;
                if (!row.IsLugarNotificacionOtroNull())
                    this.LugarNotificacionOtro = row.LugarNotificacionOtro;

                this.Existe = true;
            }
            else
                this.Existe = false;
        }

        /// <summary>
        /// True only when the last CargarInformacionDocente found exactly one teacher row for the
        /// employee.
        /// </summary>
        public bool ExisteInformacionDocente { get; set; }
        public void CargarInformacionDocente(decimal codEmpleado)
        {
            bdSolicitarPrestacion.CargarInformacionDocente(codEmpleado);
            EvbeLio.PE.BD.SolicitarPrestacionDs.InformacionDocenteDataTable dt =
                bdSolicitarPrestacion.DataSourceInformacionDocente;
            // Zero or several rows give false and leave the ID_ properties as they were.
            if (dt.Rows.Count == 1)
            {
                SolicitarPrestacionDs.InformacionDocenteRow row = dt.Rows[0] as SolicitarPrestacionDs.InformacionDocenteRow;
                this.ID_CodEmpleado = row.CodEmpleado;
                this.IsTipoVinculacionNull = row.IsTipoVinculacionNull();
                if (!this.IsTipoVinculacionNull)
                    this.ID_TipoVinculacion = row.TipoVinculacion;
                this.IsRegimenPensionesNull = row.IsRegimenPensionesNull();
                if (!this.IsRegimenPensionesNull)
                    this.ID_RegimenPensiones = row.RegimenPensiones;
                this.IsRegimenCesantiasNull = row.IsRegimenCesantiasNull();
                if (!this.IsRegimenCesantiasNull)
                    this.ID_RegimenCesantias = row.RegimenCesantias;
                this.IsConPasivoNull = row.IsConPasivoNull();
                if (!this.IsConPasivoNull)
                    this.ID_ConPasivo = row.ConPasivo;
                this.IsSituadoFiscalNull = row.IsSituadoFiscalNull();
                if (!this.IsSituadoFiscalNull)
                    this.ID_SituadoFiscal = row.SituadoFiscal;

                // Grado and Cargo are read without a null check, unlike the other teacher columns.
                this.ID_Grado = row.Grado;
                this.Cargo = row.Cargo;

                this.ExisteInformacionDocente = true;
            }
            else
                this.ExisteInformacionDocente = false;
        }

        /// <summary>
        /// Builds the search command for the request list: each empty or invalid filter becomes
        /// DBNull, and the BD layer receives the current user from the motor certificate.
        /// </summary>
        public IDbCommand CargarFiltro(string fechaSolicitud, string numeroSolicitud, string fechaNURF,
            string numeroNURF, decimal codTipoPrestacionPadre, string codTipoPrestacion, string codClasificacion,
            string codEmpleado, string codEstadoPrestacion)
        {
            object _fechaSolicitud = DBNull.Value;
            // A date text that Validar.EsFecha rejects is dropped from the filter instead of
            // raising an error.
            if (Validar.EsFecha(fechaSolicitud))
                _fechaSolicitud = Fecha.ParseFecha(fechaSolicitud);

            object _numeroSolicitud = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroSolicitud))
                _numeroSolicitud = numeroSolicitud;

            object _fechaNURF = DBNull.Value;
            if (Validar.EsFecha(fechaNURF))
                _fechaNURF = Fecha.ParseFecha(fechaNURF);

            object _numeroNURF = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroNURF))
                _numeroNURF = numeroNURF;

            object _codTipoPrestacion = DBNull.Value;
            // Unlike the dates, a non-empty code is converted directly, so non-numeric text here
            // makes Convert.ToDecimal throw a FormatException.
            if (!string.IsNullOrEmpty(codTipoPrestacion))
                _codTipoPrestacion = Convert.ToDecimal(codTipoPrestacion);

            object _codClasificacion = DBNull.Value;
            if (!string.IsNullOrEmpty(codClasificacion))
                _codClasificacion = Convert.ToDecimal(codClasificacion);

            object _codEmpleado = DBNull.Value;
            if (!string.IsNullOrEmpty(codEmpleado))
                _codEmpleado = Convert.ToDecimal(codEmpleado);

            // codTipoPrestacionPadre goes through unchanged as a decimal, while the state code
            // text goes through ClasesGeneralesPrc.TextADecimal.
            return bdSolicitarPrestacion.CargarFiltro(_fechaSolicitud, _numeroSolicitud, _fechaNURF, _numeroNURF,
                codTipoPrestacionPadre,
                _codTipoPrestacion, _codClasificacion, _codEmpleado, ClasesGeneralesPrc.TextADecimal(codEstadoPrestacion), 
                this.Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Search used by the employee side: the employee code is fixed and every text filter goes
        /// through the ClasesGeneralesPrc converters, with no local checks.
        /// </summary>
        public DataView CargarFiltroEL(decimal codEmpleado, string fechaSolicitud, string numeroSolicitud, string fechaNURF,
          string numeroNURF, string codTipoPrestacionPadre, string codTipoPrestacion, string codClasificacion,
          string codEstadoPrestacion)
        {
            DataTable dt = bdSolicitarPrestacion.CargarFiltroEL(codEmpleado, ClasesGeneralesPrc.TextADateTime(fechaSolicitud), ClasesGeneralesPrc.TextAString(numeroSolicitud), 
                ClasesGeneralesPrc.TextADateTime(fechaNURF), ClasesGeneralesPrc.TextAString(numeroNURF), ClasesGeneralesPrc.TextADecimal(codTipoPrestacionPadre), 
                ClasesGeneralesPrc.TextADecimal(codTipoPrestacion), ClasesGeneralesPrc.TextADecimal(codClasificacion), ClasesGeneralesPrc.TextADecimal(codEstadoPrestacion));
            // Returns the table's default view, so callers can sort or filter in memory without
            // another query.
            return dt.DefaultView;
        }

        /// <param name="numeroSolicitud">
        /// El número de la solicitud.
        /// Si está en blanco, el valor por defecto será 'NUMSOL'.
        /// </param>
        /// <param name="fechaSolicitud">
        /// La fecha de la solicitud.
        /// Si está en blanco, el valor por defecto será la fecha y hora actual.
        /// </param>
        public decimal Insertar(string numeroSolicitud, string fechaSolicitud, string numeroNURF, string fechaNURF,
            decimal codTipoPrestacion, decimal codClasificacion, decimal codEmpleado, decimal codTipoSolicitante,
            decimal codSolicitante, string solicitante, string usuarioAsignado, string observaciones,
            decimal codTipoFuncionario, string codMotivoSolicitud, string montoSolicitado, List<decimal> anexos, string codigosArchivo,
            string codTipoTercero, string codLugarNotificacion
            , string direccion, string telefono, string movil, string email, string codCiudad
            , string codPostal, string obsDatosNotificacion, string lugarNotificacionOtro)
        {
            // An empty number is stored as the fixed text NUMSOL, so requests saved without a
            // number share that value.
            string _numeroSolicitud;
            if (!string.IsNullOrEmpty(numeroSolicitud))
                _numeroSolicitud = numeroSolicitud;
            else
                _numeroSolicitud = "NUMSOL";

            DateTime _fechaSolicitud;
            // The date is parsed without a Validar.EsFecha check, so badly formed text depends on
            // Fecha.ParseFecha and may throw.
            if (!string.IsNullOrEmpty(fechaSolicitud))
                _fechaSolicitud = Fecha.ParseFecha(fechaSolicitud);
            else
                _fechaSolicitud = DateTime.Now;

            object _numeroNURF = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroNURF))
                _numeroNURF = numeroNURF;

            object _fechaNURF = DBNull.Value;
            if (!string.IsNullOrEmpty(fechaNURF))
                _fechaNURF = Fecha.ParseFecha(fechaNURF);

            object _observaciones = DBNull.Value;
            if (!string.IsNullOrEmpty(observaciones))
                _observaciones = observaciones;
            object _codMotivoSolicitud = DBNull.Value;
            // A motive or amount that is not numeric is stored as DBNull instead of being
            // rejected; for example, "12,5" and "abc" give different results only if
            // Validar.EsNumero accepts the first.
            if (Validar.EsNumero(codMotivoSolicitud))
                _codMotivoSolicitud = Convert.ToDecimal(codMotivoSolicitud);
            object _montoSolicitado = DBNull.Value;
            if (Validar.EsNumero(montoSolicitado))
                _montoSolicitado = Convert.ToDecimal(montoSolicitado);

            // When no file codes are given, "0" is passed to ActualizarArchivos instead of an
            // empty string.
            string _cods = "0";
            if (!string.IsNullOrEmpty(codigosArchivo))
                _cods = codigosArchivo;

            // The duplicate check runs before any write, with 0 as the code to leave out, so every
            // existing request with that number counts.
            if (bdSolicitarPrestacion.ExistePrestacionXNumeroSolicitud(numeroSolicitud, 0))
                throw new ApplicationException(string.Format(
                    "Existe una prestación con el  mismo numero de solicitud (numero de solicitud: {0})", numeroSolicitud));

            // The new key is taken from the sequence before the transaction starts, so a later
            // rollback does not undo this call.
            decimal codPrestacionEconomica = decimal.Parse(Motor.ValorSecuencia("PrestacionEconomica_TPE").ToString());
            try
            {
                // Insert, first history entry and file link happen in one transaction, so a
                // request is never left without its starting state.
                Motor.BeginTransaction();
                bdSolicitarPrestacion.Insertar(codPrestacionEconomica, _numeroSolicitud, _fechaSolicitud,
                    _numeroNURF, _fechaNURF, codTipoPrestacion, codClasificacion, codEmpleado,
                    codTipoSolicitante, codSolicitante, solicitante, usuarioAsignado, _observaciones,
                    codTipoFuncionario, _codMotivoSolicitud, _montoSolicitado, anexos,
                    ClasesGeneralesPrc.TextADecimal(codTipoTercero), ClasesGeneralesPrc.TextADecimal(codLugarNotificacion)
            , ClasesGeneralesPrc.TextAString(direccion), ClasesGeneralesPrc.TextAString(telefono), ClasesGeneralesPrc.TextAString(movil), ClasesGeneralesPrc.TextAString(email),
                    ClasesGeneralesPrc.TextADecimal(codCiudad), ClasesGeneralesPrc.TextAString(codPostal),
                    ClasesGeneralesPrc.TextAString(obsDatosNotificacion), ClasesGeneralesPrc.TextAString(lugarNotificacionOtro)
            );
                // Records state 1 with the current time and the certificate user as the request's
                // first history entry.
                bdSolicitarPrestacion.InsertarEvolucion(codPrestacionEconomica, 1, DateTime.Now, this.Motor.Certificado.Usuario);
                bdArchivoSolicitud.ActualizarArchivos(codPrestacionEconomica, _cods);
                Motor.CommitTransaction();
            }
            catch
            {
                // Rolls back only if the transaction is still open, since a failure may happen
                // before BeginTransaction finishes or after the commit.
                if(Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
            // Returns the sequence value so the caller can open the new request.
            return codPrestacionEconomica;
        }

        /// <summary>
        /// Applies the same input rules as Insertar to an existing request, but writes no history
        /// entry and does not touch the file links.
        /// </summary>
        public void Actualizar(decimal codPrestacionEconomica, string numeroSolicitud, string fechaSolicitud, string numeroNURF, string fechaNURF,
            decimal codTipoPrestacion, decimal codClasificacion, decimal codEmpleado, decimal codTipoSolicitante,
            decimal codSolicitante, string solicitante, string usuarioAsignado, string observaciones,
            decimal codTipoFuncionario, string codMotivoSolicitud, string montoSolicitado, List<decimal> anexos,
            string codTipoTercero, string codLugarNotificacion
            , string direccion, string telefono, string movil, string email, string codCiudad
            , string codPostal, string obsDatosNotificacion, string lugarNotificacionOtro)
        {
            string _numeroSolicitud;
            if (!string.IsNullOrEmpty(numeroSolicitud))
                _numeroSolicitud = numeroSolicitud;
            else
                _numeroSolicitud = "NUMSOL";

            DateTime _fechaSolicitud;
            if (!string.IsNullOrEmpty(fechaSolicitud))
                _fechaSolicitud = Fecha.ParseFecha(fechaSolicitud);
            else
                _fechaSolicitud = DateTime.Now;

            object _numeroNURF = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroNURF))
                _numeroNURF = numeroNURF;

            object _fechaNURF = DBNull.Value;
            if (!string.IsNullOrEmpty(fechaNURF))
                _fechaNURF = Fecha.ParseFecha(fechaNURF);

            object _observaciones = DBNull.Value;
            if (!string.IsNullOrEmpty(observaciones))
                _observaciones = observaciones;
            object _codMotivoSolicitud = DBNull.Value;
            if (Validar.EsNumero(codMotivoSolicitud))
                _codMotivoSolicitud = Convert.ToDecimal(codMotivoSolicitud);
            object _montoSolicitado = DBNull.Value;
            if (Validar.EsNumero(montoSolicitado))
                _montoSolicitado = Convert.ToDecimal(montoSolicitado);

            // Passes the request's own code so it is left out of the duplicate check; only another
            // request with the same number blocks the update.
            if (bdSolicitarPrestacion.ExistePrestacionXNumeroSolicitud(numeroSolicitud, codPrestacionEconomica))
                throw new ApplicationException(string.Format(
                    "Existe una prestación con el  mismo numero de solicitud (numero de solicitud: {0})", numeroSolicitud));

            try
            {
                Motor.BeginTransaction();
                bdSolicitarPrestacion.Actualizar(codPrestacionEconomica, _numeroSolicitud, _fechaSolicitud,
                    _numeroNURF, _fechaNURF, codTipoPrestacion, codClasificacion, codEmpleado,
                    codTipoSolicitante, codSolicitante, solicitante, usuarioAsignado, _observaciones,
                    codTipoFuncionario, _codMotivoSolicitud, _montoSolicitado,
                    anexos
                    , ClasesGeneralesPrc.TextADecimal(codTipoTercero), ClasesGeneralesPrc.TextADecimal(codLugarNotificacion)
                    , ClasesGeneralesPrc.TextAString(direccion), ClasesGeneralesPrc.TextAString(telefono), ClasesGeneralesPrc.TextAString(movil), ClasesGeneralesPrc.TextAString(email),
                    ClasesGeneralesPrc.TextADecimal(codCiudad), ClasesGeneralesPrc.TextAString(codPostal),
                    ClasesGeneralesPrc.TextAString(obsDatosNotificacion), ClasesGeneralesPrc.TextAString(lugarNotificacionOtro)
            );
                Motor.CommitTransaction();
                
            }
            catch
            {
                if(Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Stores the age and status date separately from Actualizar, with no transaction and no
        /// duplicate check.
        /// </summary>
        public void ActualizarInformacionGestion(decimal codPrestacionEconomica, string edad,
            string fechaStatus)
        {
            object _edad = DBNull.Value;
            // Text that is not a number, for example an empty age, is stored as DBNull rather than
            // zero.
            if (Validar.EsNumero(edad))
                _edad = Convert.ToDecimal(edad);

            object _fechaStatus = DBNull.Value;
            if (Validar.EsFecha(fechaStatus))
                _fechaStatus = Fecha.ParseFecha(fechaStatus);

            bdSolicitarPrestacion.ActualizarInformacionGestion(codPrestacionEconomica, _edad,
                _fechaStatus);
        }

        /// <summary>
        /// Appends a history entry instead of changing a row; the extra values are stored as JSON,
        /// so {"Motivo": "x"} is saved as {"Motivo":"x"}.
        /// </summary>
        public void ActualizarEvolucion(decimal codPrestacionEconomica, EnumEstadoPrestacion estadoPrestacion, Dictionary<string, string> valores)
        {
            string clave = Newtonsoft.Json.JsonConvert.SerializeObject(valores);
            // The enum is cast to decimal, so the stored state code is the enum's numeric value.
            bdSolicitarPrestacion.InsertarEvolucion(codPrestacionEconomica, (decimal)estadoPrestacion, DateTime.Now, this.Motor.Certificado.Usuario, clave);
        }

        public void Eliminar(decimal codPrestacionEconomica)
        {
            // Deletion is refused while attachments are linked to the request; they are not
            // removed along with it.
            if (bdSolicitarPrestacion.ExisteAnexoXPrestacion(codPrestacionEconomica))
                throw new ApplicationException("No se puede eliminar el registro, existe información relacionada.");

            bdSolicitarPrestacion.Eliminar(codPrestacionEconomica);
        }

        /// <summary>
        /// Returns the history with each non-null Valores cell rewritten from JSON to display text;
        /// the returned table is changed in memory only.
        /// </summary>
        public DataTable ObtenerEvolucionPrestacionFormatValores(decimal codPrestacionEconomica)
        {
            DataTable dtPrestacionEvolucion = bdSolicitarPrestacion.ObtenerEvolucionPrestacion(codPrestacionEconomica);

            for (int i = 0; i < dtPrestacionEvolucion.Rows.Count; i++)
            {
                // DBNull cells are skipped, because entries made by Insertar carry no values.
                if (dtPrestacionEvolucion.Rows[i]["Valores"] != DBNull.Value)
                    dtPrestacionEvolucion.Rows[i]["Valores"] = JsonToHtmlText(dtPrestacionEvolucion.Rows[i]["Valores"].ToString());
            }
            return dtPrestacionEvolucion;
        }

        /// <summary>
        /// Turns a JSON object of text pairs into "key: value" lines joined by &lt;br /&gt;; for
        /// {"A":"1","B":"2"} the result is "A: 1&lt;br /&gt;B: 2".
        /// </summary>
        private string JsonToHtmlText(string json)
        {
            // Deserializes into Dictionary<string, string>, so it expects a flat JSON object.
            Dictionary<string, string> myDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            string valoresHtml = string.Empty;
            int i = 0;

            foreach (KeyValuePair<string, string> kvp in myDictionary)
            {
                // The counter lets the loop leave the separator off the last pair, so the text
                // never ends with <br />.
                i++;

                if (i == myDictionary.Count)
                    valoresHtml = valoresHtml + kvp.Key + ": " + kvp.Value;
                else
                    valoresHtml = valoresHtml + kvp.Key + ": " + kvp.Value + "<br />";
            }
            // An empty object {} gives an empty string.
            return valoresHtml;
        }

        public DataTable ObtenerEvolucionPrestacion(decimal codPrestacionEconomica)
        {
            DataTable dtPrestacionEvolucion = bdSolicitarPrestacion.ObtenerEvolucionPrestacion(codPrestacionEconomica);
            return dtPrestacionEvolucion;
        }

        /// <summary>
        /// Gets the state name in two steps: the state code from the PrestacionEconomica_MPE model,
        /// then its name from ESTADOPRESTACION_TPE.
        /// </summary>
        public string ObtenerEstadoActual(decimal codPrestacionEconomica)
        {
            // The using block disposes the helper process when the lookup ends, even if it throws.
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {

                PrestacionEconomica_MPE modelo = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                // The state code is placed into the SQL text with string.Format.
                string estadoPrestacion = Motor.LeerEscalar(string.Format(
                    "SELECT ESTADOPRESTACION FROM ESTADOPRESTACION_TPE WHERE CODESTADOPRESTACION = {0}",
                    modelo.CODESTADOPRESTACION), "").ToString();
                return estadoPrestacion;
            }
        }

        /// <summary>
        /// Takes the state code of the first history row in the order returned by
        /// ObtenerEvolucionPrestacion and casts it to the enum.
        /// </summary>
        public EnumEstadoPrestacion ObtenerEnumEstadoActual(decimal codPrestacionEconomica)
        {
            DataTable dtPrestacionEvolucion = ObtenerEvolucionPrestacion(codPrestacionEconomica);
            // First() throws InvalidOperationException when the request has no history; any state
            // code converts to the enum, even one it does not define.
            int estadoActual = Convert.ToInt32(dtPrestacionEvolucion.AsEnumerable().Select(rows => rows).First()["CodEstadoPrestacion"]);

            return (EnumEstadoPrestacion)estadoActual;
        }





        public DataTable ObtenerAnexoXTipoPrestacion(decimal codTipoPrestacion)
        {
            DataTable dtAnexoXTipoPrestacion = bdSolicitarPrestacion.ObtenerAnexoXTipoPrestacion(codTipoPrestacion);

            return dtAnexoXTipoPrestacion;
        }

        /// <summary>
        /// Same lookup as ObtenerAnexoXTipoPrestacion, limited to the request motive as well.
        /// </summary>
        public DataTable ObtenerAnexoXTipoPrestacionYMotivo(decimal codTipoPrestacion, decimal codMotivoSolicitud)
        {
            DataTable dtAnexoXTipoPrestacion = bdSolicitarPrestacion.ObtenerAnexoXTipoPrestacionYMotivo(codTipoPrestacion, codMotivoSolicitud);

            return dtAnexoXTipoPrestacion;
        }

        public List<decimal> ObtenerAnexos(decimal codPrestacionEconomica)
        {
            List<decimal> anexos = bdSolicitarPrestacion.ObtenerAnexos(codPrestacionEconomica);
            return anexos;
        }

        public string ObtenerTipoPrestacion(decimal codTipoPrestacion)
        {
            return bdSolicitarPrestacion.ObtenerTipoPrestacion(codTipoPrestacion);
        }

        /// <summary>
        /// Retorna la fecha del último pago (Solicitud en estado 08-Nivelado)
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public DateTime ObtenerFechaUltimoPago(decimal codEmpleado)
        {
            // Works over every history entry of every request of the employee, not just one
            // request.
            DataTable dt = ObtenerEvolucionPrestacionXEmpleado(codEmpleado);

            // Equals(8m) compares boxed values, so a row matches only if the column holds a
            // decimal 8; an int 8 would not match.
            var rowsQuery = from rows in dt.AsEnumerable()
                            where rows["CodEstadoPrestacion"].Equals(8m)
                            select rows;

            // Returns the date of the first matching row in table order, so the BD query's
            // ordering decides which payment counts.
            if(rowsQuery.Count()>0)
                return Convert.ToDateTime(rowsQuery.First()["Fecha"]);

            // DateTime.MinValue means the employee has no entry in state 8, and
            // EsTiempoMinimoValido checks for that value.
            return DateTime.MinValue;
        }

        public DataTable ObtenerEvolucionPrestacionXEmpleado(decimal codEmpleado)
        {
            DataTable dtPrestacionEvolucion = bdSolicitarPrestacion.ObtenerEvolucionPrestacionXEmpleado(codEmpleado);
            return dtPrestacionEvolucion;
        }

        /// <summary>
        /// Checks that enough years have passed between the employee's last payment and this
        /// request's date; with no earlier payment the request always passes.
        /// </summary>
        public bool EsTiempoMinimoValido(decimal codPrestacionEconomica, decimal codMotivoSolicitud)
        {
            // Reloads the request into this instance's properties, overwriting whatever was loaded
            // before; if nothing is found, CodEmpleado and FechaSolicitud keep their earlier
            // values.
            Seleccionar(codPrestacionEconomica);
            DateTime fechaUltimoPago = ObtenerFechaUltimoPago(this.CodEmpleado);
            if (!fechaUltimoPago.Equals(DateTime.MinValue))
            {
                // The minimum is taken in whole years for the given motive, since it is applied
                // with AddYears.
                int tiempoMinimo = Convert.ToInt32(bdSolicitarPrestacion.ObtenerTiempoMinimo(codMotivoSolicitud));
                // The boundary counts as valid: a payment exactly tiempoMinimo years before the
                // request date returns true, and with a minimum of 5 a payment three years before
                // returns false.
                if (fechaUltimoPago.AddYears(tiempoMinimo) <= this.FechaSolicitud)
                    return true;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the same query as SeleccionarSimple but returns the raw table, leaving the
        /// properties and Existe unchanged.
        /// </summary>
        public DataTable ObtenerDatosPrestacion(decimal codPrestacionEconomica)
        {
            bdSolicitarPrestacion.SeleccionarSimple(codPrestacionEconomica);
            return bdSolicitarPrestacion.DataSource;
        }

        /// <summary>
        /// Works out the employee's age in whole years on the given date, reading the employee from
        /// the CodEmpleado property.
        /// </summary>
        public decimal ObtenerEdad(decimal codPrestacionEconomica, DateTime fechaSolicitud)
        {
            using (EvbeLio.PP.Proceso.EmpleadoPrc empleadoPrc = new EvbeLio.PP.Proceso.EmpleadoPrc(this.Motor))
            {
                // CodEmpleado must already be set, for example by Seleccionar; the
                // codPrestacionEconomica argument does not choose the employee here.
                FendaNo.Modelo.Particular.FM.Empleado_MPP empleado_MPP =  empleadoPrc.SeleccionarModelo(this.CodEmpleado);
                int anios=0, meses=0, dias=0;
                // DiferenciaAMD splits the gap into years, months and days; only the years are
                // returned, so 40 years 11 months gives 40.
                Fecha.DiferenciaAMD(empleado_MPP.FECHANACIMIENTO, fechaSolicitud, ref anios, ref meses, ref dias);
                return anios;
            }
        }


        /// <summary>
        /// Looks up a family member by employee code and sequence number through a short-lived
        /// FamiliarBD that the using block disposes.
        /// </summary>
        public EvbeLio.PP.Modelo.Familiar_MPP SeleccionarFamiliar(decimal codEmpleado, decimal consecutivo)
        {
            using (EvbeLio.PP.BD.FamiliarBD familiarBD = new EvbeLio.PP.BD.FamiliarBD(this.Motor))
            {
                return familiarBD.Seleccionar(new EvbeLio.PP.Modelo.Familiar_MPP
                {
                 CODEMPLEADO =  codEmpleado,
                 CONSECUTIVO = consecutivo
                });
            }
        }

        /// <summary>
        /// Actualiza el usuario asignado a una prestación económica
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="usuarioAsignado"></param>
        public void ActualizarUsuarioAsignado(string codPrestacionEconomica, string usuarioAsignado)
        {
            // The code arrives as text and is checked before conversion, so bad input gives a
            // readable ApplicationException rather than a FormatException.
            if (!Validar.EsNumero(codPrestacionEconomica))
                throw new ApplicationException("El código de la prestación económica no es válido.");

            bdSolicitarPrestacion.ActualizarUsuarioAsignado(Convert.ToDecimal(codPrestacionEconomica), usuarioAsignado);
        }
        #endregion

        #region Métodos Dispose

        /// <summary>
        /// Disposes the two BD helpers only when called from Dispose; the references are cleared in
        /// both cases and the base class runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdSolicitarPrestacion.Dispose();
                bdArchivoSolicitud.Dispose();
            }

            // Clearing the references means any later call on this instance fails with a
            // NullReferenceException rather than using disposed helpers.
            bdSolicitarPrestacion=null;
            bdArchivoSolicitud = null;
            base.Dispose(disposing);
        }
        #endregion
    }
}
