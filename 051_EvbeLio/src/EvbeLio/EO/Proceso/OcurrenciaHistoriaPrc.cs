/*
 * Keeps the dated state history of ocurrencias, one row per period holding a state, an origin and
 * a JSON key, as vinculación details, vacations, absences and retirements are recorded or undone,
 * and builds the filtered listings of those rows. Each public Gestionar or GestionarEliminar
 * overload fills the shared instance properties, finds the affected ocurrencia and its existing
 * row by origin and key, and then calls ValidarReglas and EjecutarCambios, which inserts when
 * CodOcurrenciaHistoria is zero and updates otherwise. Removal goes through the private
 * GestionarEliminar, which reloads rows with Seleccionar and so overwrites those properties; this
 * is why callers refill them before any later step. Retirement paths move later history rows into
 * a holding table and bring them back when the retirement is undone. All steps of one call share
 * the same properties, so a second call running on the same instance at the same time would mix
 * their values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;

namespace EvbeLio.EO.Proceso
{
    /// <summary>
    /// Works on history rows through OcurrenciaHistoriaBD and on the cargo history through
    /// CargoDepOcurrenciaBD. The Motor passed to the base class supplies the configuration values,
    /// transactions and connections used throughout.
    /// </summary>
    public class OcurrenciaHistoriaPrc : BasePrc
    {
        /// <summary>
        /// These helpers are built from the same Motor in the constructor and are released together
        /// in Dispose(true).
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;
        private OcurrenciaHistoriaBD bdOcurrenciaHistoria;
        private CargoDepOcurrenciaBD bdCargoDepOcurrencia;

        /// <summary>
        /// These properties are the working copy of one history row. The Gestionar overloads fill
        /// them, ValidarReglas and EjecutarCambios read them, and Seleccionar overwrites them from
        /// the database. A CodOcurrenciaHistoria of zero means no row exists yet, so
        /// EjecutarCambios inserts instead of updating.
        /// </summary>
        public decimal CodOcurrenciaHistoria { get; set; }
        public decimal CodOcurrencia { get; set; }
        public decimal Ciclo { get; set; }
        public EnumEstadoOcurrencia CodEstadoOcurrencia { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        /// <summary>
        /// Each Es...Null flag decides whether EjecutarCambios and the validation calls send the
        /// companion value or DBNull.Value. A flag left true by an earlier call keeps the value out
        /// of the row, even when the value property itself was set.
        /// </summary>
        public bool EsFechaFinNull { get; set; }
        public EnumOrigenOcurrencia CodOrigenOcurrencia { get; set; }
        public decimal NumVinculacion { get; set; }
        public bool EsNumVinculacionNull { get; set; }
        /// <summary>
        /// Holds a JSON object of string pairs naming the source record, for example
        /// {"NumVinculacion":"15","Periodo":"2"}. Lookups compare this text, so every place that
        /// writes a row and every place that looks it up build the same key names in the same
        /// order.
        /// </summary>
        public string Llave { get; set; }
        public bool EsLlaveNull { get; set; }
        /// <summary>
        /// Only Seleccionar sets this; it is true when exactly one row matched.
        /// </summary>
        public bool Existe { get; set; }


        /// <summary>
        /// The helpers are created once here and kept for the life of the instance.
        /// </summary>
        public OcurrenciaHistoriaPrc(Motor motor)
            : base(motor)
        {
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdOcurrenciaHistoria = new OcurrenciaHistoriaBD(motor);
            bdCargoDepOcurrencia = new CargoDepOcurrenciaBD(motor);
        }

        /// <summary>
        /// Opens the history of an ocurrencia with one open-ended Vacante_Definitiva row of origin
        /// Cargo_Dependencia_Ocurrencia, with no vinculación and no key. It writes through Insertar
        /// directly and skips ValidarReglas. It cannot run twice for the same code: an existing
        /// history raises ApplicationException before anything is written.
        /// </summary>
        public void Gestionar(decimal codOcurrencia, DateTime fechaIni)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Cargo_Dependencia_Ocurrencia;
            CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Definitiva;

            if (bdOcurrenciaHistoria.ExisteHistoria(codOcurrencia))
                throw new ApplicationException(string.Format("Ya existe un registro de ocurrencia con código {0}", codOcurrencia));

            // Insertar also leaves the new key in CodOcurrenciaHistoria and sets Ciclo to 1.
            Insertar(codOcurrencia, CodEstadoOcurrencia, fechaIni, DBNull.Value, CodOrigenOcurrencia, DBNull.Value, DBNull.Value);
        }

        /// <summary>
        /// Records a vinculación detalle against up to three ocurrencias in turn: the new one, the
        /// previous one when it differs, and a referenced one. An object argument is used only when
        /// its text is numeric, and it must then box a decimal, because the (decimal) unboxing cast
        /// fails for any other boxed type. DBNull.Value gives empty text and skips that step. With
        /// ejecutarCambios false, each step validates without writing, but the replacement loop for
        /// the previous ocurrencia still runs.
        /// </summary>
        public void Gestionar(Object codOcurrencia, Object codOcurrenciaAnterior, Object codOcurrenciaRef,
          decimal numVinculacion, decimal vinculacionDet, decimal codSituacionLaboral, decimal codNivelContratacion, decimal codVinculacionNovedad,
          DateTime fechaIni, Object fechaFin, Boolean ejecutarCambios = true)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion_Detalle;
            NumVinculacion = numVinculacion;

            // The key pairs the vinculación with the start date written as eight digits in
            // yyyyMMdd form. This text must match the key rebuilt by
            // GestionarEliminar(numVinculacion, vinculacionDet, fechaIni) for that method to find
            // these rows.
            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()},
              { "FechaIni", fechaIni.ToString("yyyyMMdd")}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            FechaIni = fechaIni;

            // FechaFin is assigned only when a real date arrives. With DBNull.Value the flag stops
            // EjecutarCambios from writing whatever FechaFin held before.
            EsFechaFinNull = fechaFin == DBNull.Value;
            if (!EsFechaFinNull)
                FechaFin = Convert.ToDateTime(fechaFin);

            if (Validar.EsNumero(codOcurrencia.ToString()))
            {
                CodOcurrencia = (decimal)codOcurrencia;
                // The state comes from the configured mapping of situación laboral, nivel de
                // contratación and novedad. esReferencia false selects the mapping for the
                // holder's own ocurrencia, and an unmapped combination throws before anything is
                // written.
                CodEstadoOcurrencia = ObtenerEstadoXSituacionPlanta(codSituacionLaboral, codNivelContratacion, codVinculacionNovedad, false);
                // Finds the row already written for this ocurrencia, origin and key, so repeating
                // the call updates that row instead of adding a second one.
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                ValidarReglas();
                if (ejecutarCambios)
                    EjecutarCambios();
            }

            // Both values are compared as text, so the previous ocurrencia is handled only when
            // both are numeric and they differ.
            if (Validar.EsNumero(codOcurrencia.ToString()) && Validar.EsNumero(codOcurrenciaAnterior.ToString()))
            {
                if (!codOcurrencia.ToString().Equals(codOcurrenciaAnterior.ToString()))
                {
                    CodOcurrencia = (decimal)codOcurrenciaAnterior;
                    CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Definitiva;
                    // Configuration 6031 is a comma-separated list of novedad codes, with default
                    // "0". Putting commas around both the list and the code makes the test match
                    // whole entries only. Example: with "3,9" the text ",3,9," contains ",9,", so
                    // novedad 9 leaves the previous ocurrencia Eliminada, while novedad 39 finds
                    // no ",39," and keeps Vacante_Definitiva.
                    if ((("," + Motor.LeerConfiguracion(6031, "0") + ",").Contains(string.Format(",{0},", codVinculacionNovedad))))
                        CodEstadoOcurrencia = EnumEstadoOcurrencia.Eliminada;

                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);

                    ValidarReglas();
                    if (ejecutarCambios)
                        EjecutarCambios();

                    // Once the previous ocurrencia's own row is written, the rows that
                    // SeleccionarParaReemplazar returns for it from FechaIni are moved to the new
                    // ocurrencia and tagged with the current key.
                    // GestionarEliminar(numVinculacion, vinculacionDet, fechaIni) later selects
                    // them by that key and points them back to their earlier ocurrencia.
                    bdOcurrenciaHistoria.SeleccionarParaReemplazar((decimal)codOcurrenciaAnterior, FechaIni);
                    // The query result is read from the DataSourceReemplazos property after the
                    // call, so the select has to come before this cast.
                    OcurrenciaHistoriaDs.ReemplazosDataTable tabla = (OcurrenciaHistoriaDs.ReemplazosDataTable)bdOcurrenciaHistoria.DataSourceReemplazos;
                    foreach (OcurrenciaHistoriaDs.ReemplazosRow fila in tabla.Rows)
                    {
                        bdOcurrenciaHistoria.ReemplazarOcurrencia(fila.CodOcurrenciaHistoria, (decimal)codOcurrencia, (decimal)codOcurrenciaAnterior, Llave);
                    }
                }
            }

            if (Validar.EsNumero(codOcurrenciaRef.ToString()))
            {
                CodOcurrencia = (decimal)codOcurrenciaRef;
                // esReferencia true selects the reference side of the same state mapping. The
                // lookup then uses the same origin and key as the holder's row.
                CodEstadoOcurrencia = ObtenerEstadoXSituacionPlanta(codSituacionLaboral, codNivelContratacion, codVinculacionNovedad, true);
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                ValidarReglas();
                if (ejecutarCambios)
                    EjecutarCambios();
            }
        }

        /// <summary>
        /// Marks the ocurrencia left by a vinculación during a vacation period as Vacante_Temporal
        /// for the given dates, keyed by vinculación and period. It tries the referenced ocurrencia
        /// first by vinculación, then by vinculación and start date, and falls back to the holder's
        /// own ocurrencia; if none is found, nothing is written. EsFechaFinNull is not set here, so
        /// whether fechaFin reaches the row depends on the flag's current value on this instance.
        /// </summary>
        public void Gestionar(decimal numVinculacion, DateTime fechaIni,
          DateTime fechaFin, decimal Periodo)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vacaciones;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()},
              { "Periodo", Periodo.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            FechaIni = fechaIni;
            FechaFin = fechaFin;
            CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

            // A zero code is read as no referenced ocurrencia, which triggers the lookup that also
            // uses the start date.
            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
            if (CodOcurrencia.Equals(decimal.Zero))
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef2(numVinculacion, fechaIni);

            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                ValidarReglas();
                EjecutarCambios();
            }
            else
            {
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    ValidarReglas();
                    EjecutarCambios();
                }
            }
        }

        /// <summary>
        /// Applies or undoes a retirement inside its own Motor transaction: first for the holder's
        /// ocurrencia, then for any ocurrencia it references. A DateTime in fechaRetiro applies the
        /// retirement from that date. DBNull.Value undoes it by deleting the retirement row and
        /// restoring the later rows kept in the holding table. Any failure rolls back both passes
        /// and rethrows.
        /// </summary>
        public void Gestionar(decimal numVinculacion, Object fechaRetiro)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            // With DBNull.Value, FechaIni keeps its old value. The undo path does not rely on it,
            // because GestionarEliminar reloads the dates from the rows it reads.
            if (fechaRetiro != DBNull.Value)
                FechaIni = (DateTime)fechaRetiro;

            EsFechaFinNull = true;

            try
            {
                // Everything up to CommitTransaction shares one transaction, so a failure in the
                // reference pass also discards the holder pass.
                Motor.BeginTransaction();
                /*ANTES Y DÉSPUES DE LA FECHA DE RETIRO SE TOMA LA OCURRENCIA*/
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    // At retirement the holder's own ocurrencia becomes Vacante_Definitiva.
                    CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Definitiva;
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    // No row for this key means the retirement is new. It is written only when a
                    // date is given, and rows of this ocurrencia and vinculación from that date on
                    // then move to the holding table. An existing row is either undone when no
                    // date is given, or updated in place with the later rows stashed again.
                    if (CodOcurrenciaHistoria.Equals(decimal.Zero))
                    {
                        if (fechaRetiro != DBNull.Value)
                        {
                            // ValidarReglas(false) skips the later-row conflict check; the later
                            // rows are moved to the holding table right after this write.
                            ValidarReglas(false);
                            EjecutarCambios();
                            GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                        }

                    }
                    else
                    {
                        if (fechaRetiro == DBNull.Value)
                        {
                            // GestionarEliminar loads the removed row and then the row before it
                            // through Seleccionar. As a result, CodOcurrencia, NumVinculacion and
                            // FechaIni describe that earlier row when the stashed rows are
                            // restored.
                            GestionarEliminar();
                            GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, true);

                            /*SI EL RETIRO ES POR UN REINTEGRO ENTONCES SE DEBEN REVERSAR TAMBIEN LOS
                            CAMBIOS ANTERIORES DADO QUE EL NUMERO DE VINCULACION POR REINTEGRO
                            QUEDA POSTERIOR A LA ULTIMA VINCULACION ACTIVA DEL EMPLEADO EN CUESTION*/
                            if (NumVinculacion != numVinculacion)
                            {
                                // NumVinculacion now holds the earlier row's vinculación whenever
                                // that row had one. When it differs from the parameter, rows
                                // stashed under the parameter's own vinculación are restored as
                                // well.
                                GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, numVinculacion, FechaIni, true);
                            }
                        }
                        else
                        {
                            ValidarReglas(false);
                            EjecutarCambios();
                            GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                        }
                    }
                }

                /*DESPUES DE LA FECHA DE RETIRO PUEDE QUE SE TENGA UNA ÓCURRENCIA POR REFERENCIA*/
                CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion;
                // The fields are reset for the reference pass because the first pass may have
                // replaced them through Seleccionar. The null flags are cleared so the vinculación
                // and the key are written.
                NumVinculacion = numVinculacion;
                EsNumVinculacionNull = false;
                EsLlaveNull = false;

                Tmpllave = new Dictionary<string, string>()
                {
                  { "NumVinculacion", numVinculacion.ToString()}
                };

                Llave = JsonConvert.SerializeObject(Tmpllave);
                if (fechaRetiro != DBNull.Value)
                    FechaIni = (DateTime)fechaRetiro;

                EsFechaFinNull = true;

                // Only a referenced ocurrencia is handled from here on. Without one, the
                // transaction commits with the holder pass alone.
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    // A referenced ocurrencia that has a titular becomes Vacante_Temporal, and one
                    // without a titular becomes Vacante_Definitiva. The arguments 3 and 1 are
                    // passed to ObtenerNumVinculacionTitular as they stand.
                    if (bdOcurrenciaHistoria.ObtenerNumVinculacionTitular(CodOcurrencia, 3, 1, CodOcurrenciaHistoria).Equals(decimal.Zero))
                        CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Definitiva;
                    else
                        CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

                    if (CodOcurrenciaHistoria.Equals(decimal.Zero))
                    {
                        // Unlike the holder pass, this write runs the full ValidarReglas,
                        // including the later-row conflict check.
                        ValidarReglas();
                        EjecutarCambios();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                    }
                    else
                    {
                        if (fechaRetiro == DBNull.Value)
                        {
                            GestionarEliminar();
                            GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, true);
                        }
                        else
                        {
                            ValidarReglas();
                            EjecutarCambios();
                            GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                        }
                    }
                }

                Motor.CommitTransaction();
            }
            catch
            {
                // The TransaccionActiva check avoids calling RollbackTransaction when no
                // transaction is open. The bare throw keeps the original exception and its stack
                // trace.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Runs the same two passes as Gestionar(numVinculacion, fechaRetiro) but never opens,
        /// commits or rolls back a transaction, so the caller controls atomicity. In the holder
        /// pass, configuration 6573 set to "S" closes the retirement row on the retirement date
        /// instead of leaving its end open; the reference pass never applies this.
        /// </summary>
        public void GestionarSinTransaccion(decimal numVinculacion, Object fechaRetiro)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);

            if (fechaRetiro != DBNull.Value)
                FechaIni = (DateTime)fechaRetiro;

            EsFechaFinNull = true;

            /*ANTES Y DÉSPUES DE LA FECHA DE RETIRO SE TOMA LA OCURRENCIA*/
            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);

            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Definitiva;
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                if (CodOcurrenciaHistoria.Equals(decimal.Zero))
                {
                    if (fechaRetiro != DBNull.Value)
                    {
                        // FechaIni already holds the retirement date, so with this setting the row
                        // covers that single day.
                        if (Motor.LeerConfiguracion(6573, "N") == "S")
                        {
                            EsFechaFinNull = false;
                            FechaFin = (DateTime)fechaRetiro;
                        }

                        ValidarReglas(false);
                        EjecutarCambios();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                    }

                }
                else
                {
                    if (fechaRetiro == DBNull.Value)
                    {
                        GestionarEliminar();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, true);
                    }
                    else
                    {
                        if (Motor.LeerConfiguracion(6573, "N") == "S")
                        {
                            EsFechaFinNull = false;
                            FechaFin = (DateTime)fechaRetiro;
                        }

                        ValidarReglas(false);
                        EjecutarCambios();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                    }
                }
            }

            /*DESPUES DE LA FECHA DE RETIRO PUEDE QUE SE TENGA UNA ÓCURRENCIA POR REFERENCIA*/
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion;
            NumVinculacion = numVinculacion;
            EsNumVinculacionNull = false;
            EsLlaveNull = false;

            Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            if (fechaRetiro != DBNull.Value)
                FechaIni = (DateTime)fechaRetiro;

            // EsFechaFinNull goes back to true so that an end date set through configuration 6573
            // in the holder pass does not carry into the reference rows.
            EsFechaFinNull = true;

            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                if (bdOcurrenciaHistoria.ObtenerNumVinculacionTitular(CodOcurrencia, 3, 1, CodOcurrenciaHistoria).Equals(decimal.Zero))
                    CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Definitiva;
                else
                    CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

                if (CodOcurrenciaHistoria.Equals(decimal.Zero))
                {
                    ValidarReglas();
                    EjecutarCambios();
                    GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                }
                else
                {
                    if (fechaRetiro == DBNull.Value)
                    {
                        GestionarEliminar();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, true);
                    }
                    else
                    {
                        ValidarReglas();
                        EjecutarCambios();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                    }
                }
            }
        }

        /// <summary>
        /// Moves rows between the history table and its holding table. With reversar false, the
        /// rows selected for this ocurrencia, date and vinculación are copied to the holding table
        /// tagged with numVinculacion and then deleted from the history. With reversar true, the
        /// rows held for the ocurrencia and vinculación are copied back under their stored
        /// CODOCURRENCIAHISTORIA and removed from the holding table. fecha is used only in the
        /// forward direction.
        /// </summary>
        private void GestionarOcurrenciaEnFechasPosterioresARetiro(decimal codOcurrencia, decimal numVinculacion, DateTime fecha, bool reversar)
        {
            if (!reversar)
            {
                bdOcurrenciaHistoria.SeleccionarParaResguardar(codOcurrencia, fecha, numVinculacion);
                OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEODataTable tabla = (OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEODataTable)bdOcurrenciaHistoria.DataSource;
                for (int i = 0; i < tabla.Rows.Count; i++)
                {
                    OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEORow fila = (OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEORow)tabla.Rows[i];
                    // Nullable columns are passed as DBNull.Value unless filled, because the typed
                    // DataSet accessors throw when read on a null column.
                    Object fechaFinTemp = DBNull.Value;
                    Object numVinculacionTemp = DBNull.Value;
                    Object llaveTemp = DBNull.Value;

                    if (!fila.IsFECHAFINNull())
                        fechaFinTemp = fila.FECHAFIN;

                    if (!fila.IsNUMVINCULACIONNull())
                        numVinculacionTemp = fila.NUMVINCULACION;

                    if (!fila.IsLLAVENull())
                        llaveTemp = fila.LLAVE;

                    // The copy comes before the delete, so a failed copy throws while the history
                    // row still exists.
                    bdOcurrenciaHistoria.InsertarResguardo(fila.CODOCURRENCIAHISTORIA, numVinculacion, fila.CODOCURRENCIA, fila.CICLO, fila.CODESTADOOCURRENCIA, fila.FECHAINI, fechaFinTemp, fila.CODORIGENOCURRENCIA, numVinculacionTemp, llaveTemp);
                    bdOcurrenciaHistoria.Eliminar(fila.CODOCURRENCIAHISTORIA);
                }
            }
            else
            {
                bdOcurrenciaHistoria.SeleccionarResguardo(codOcurrencia, numVinculacion);
                OcurrenciaHistoriaDs.OCURRENCIAHISTORIARESGUARDO_TEODataTable tabla = (OcurrenciaHistoriaDs.OCURRENCIAHISTORIARESGUARDO_TEODataTable)bdOcurrenciaHistoria.DataSourceResguardo;
                for (int i = 0; i < tabla.Rows.Count; i++)
                {
                    OcurrenciaHistoriaDs.OCURRENCIAHISTORIARESGUARDO_TEORow fila = (OcurrenciaHistoriaDs.OCURRENCIAHISTORIARESGUARDO_TEORow)tabla.Rows[i];
                    Object fechaFinTemp = DBNull.Value;
                    Object numVinculacionTemp = DBNull.Value;
                    Object llaveTemp = DBNull.Value;

                    if (!fila.IsFECHAFINNull())
                        fechaFinTemp = fila.FECHAFIN;

                    if (!fila.IsNUMVINCULACIONNull())
                        numVinculacionTemp = fila.NUMVINCULACION;

                    if (!fila.IsLLAVENull())
                        llaveTemp = fila.LLAVE;

                    // Each row is reinserted with its stored key instead of a new one from
                    // ObtenerMaxSecuencia, so restored rows keep the identity they had before
                    // being moved.
                    bdOcurrenciaHistoria.Insertar(fila.CODOCURRENCIAHISTORIA, fila.CODOCURRENCIA, fila.CICLO, fila.CODESTADOOCURRENCIA, fila.FECHAINI, fechaFinTemp, fila.CODORIGENOCURRENCIA, numVinculacionTemp, llaveTemp, "");
                    bdOcurrenciaHistoria.EliminarResguardo(fila.CODOCURRENCIAHISTORIA);
                }
            }
        }

        /// <summary>
        /// Records an absence as a Vacante_Temporal period, keyed by vinculación and absence
        /// sequence. It is written on the referenced ocurrencia for this vinculación detail, or on
        /// the holder's own ocurrencia when there is none, and nothing is written when neither is
        /// found. When configuration 9107 is "S" and the absence is a prórroga, it also adds a
        /// characteristic that names who covers the post.
        /// </summary>
        public void Gestionar(decimal numVinculacion, decimal secuenciaAusencia, decimal vinculacionDet, DateTime fechaIni, DateTime fechaFin, bool esProrroga = false, decimal CodEmpleado = decimal.Zero)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Ausencias;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()},
              { "SecuenciaAusencia", secuenciaAusencia.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            FechaIni = fechaIni;
            FechaFin = fechaFin;
            CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion, vinculacionDet);
            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                ValidarReglas();
                EjecutarCambios();

                // The single & evaluates both of its operands, then && skips the rest when that
                // result is false. The zero test is already satisfied inside this branch.
                if (Motor.LeerConfiguracion(9107, "N").Equals("S") & esProrroga && !CodOcurrencia.Equals(decimal.Zero))
                {

                    using (EOProceso.CaracteristicaOcurrenciaPrc Caracteristica = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                    {
                        decimal NumEncargado = new decimal();

                        // A result of zero or less means no covering vinculación was found, and no
                        // characteristic is added.
                        NumEncargado = Caracteristica.OcurrenciaEnReferenciaAusencia(numVinculacion);//Obtiene el numero de vinculacion de la persona encargada del cargo
                        if (NumEncargado.Equals(decimal.Zero))
                            NumEncargado = Caracteristica.EncargadoPrimeraVinculacion(numVinculacion);//Obtiene el numero de vinculacion de la persona encargada del cargo

                        if (NumEncargado > decimal.Zero)
                        {
                            // OcurrenciaReferencia returns a pair of nullable decimals. Only Item1
                            // is used, read as zero when null, both to find the titular and as the
                            // characteristic's ocurrencia.
                            var modeloCaracteristica = ValueTuple.Create<decimal?, decimal?>(null, null);
                            modeloCaracteristica = Caracteristica.OcurrenciaReferencia(CodEmpleado, NumVinculacion);

                            var ModeloInsertarCaracteristica = new CaracteristicaOcurrencia_MEO();
                            //Nuevo modelo de caracteristica

                            using (var prcMetodos = new CargoDepOcurrenciaPrc(Motor))
                            {
                                ModeloInsertarCaracteristica.CODEMPLEADOTITULAR = prcMetodos.ObtenerCodEmpleadoTitular(modeloCaracteristica.Item1.GetValueOrDefault());
                            }


                            // A characteristic is inserted only when a titular employee was found.
                            // It carries the prórroga flag on, continuity off and motivo 0.
                            // CODEMPLEADOREFERENCIA receives the result of
                            // ObtenerCodOcurrenciaRef(numVinculacion, vinculacionDet).
                            if (ModeloInsertarCaracteristica.CODEMPLEADOTITULAR > decimal.Zero)
                            {
                                ModeloInsertarCaracteristica.CODOCURRENCIA = modeloCaracteristica.Item1.GetValueOrDefault();
                                ModeloInsertarCaracteristica.FECHAINICIAL = fechaIni;
                                ModeloInsertarCaracteristica.FECHAFINAL = fechaFin;
                                ModeloInsertarCaracteristica.CODEMPLEADOREFERENCIA = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion, vinculacionDet);
                                ModeloInsertarCaracteristica.NUMVINCULACIONENCARGADA = NumEncargado;
                                ModeloInsertarCaracteristica.VACANTETEMPORALPRORROGACHECK = true;
                                ModeloInsertarCaracteristica.VACANTEDEFINITIVACONTINUIDADCHECK = false;
                                ModeloInsertarCaracteristica.CODMOTIVOOCURRENCIA = 0;
                                Caracteristica.Insertar(ModeloInsertarCaracteristica, false, false);
                            }
                        }
                    }
                }
            }
            else
            {
                // In this branch the characteristic is added before the history row is written,
                // which is the reverse of the order in the reference branch.
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion, vinculacionDet);

                if (Motor.LeerConfiguracion(9107, "N").Equals("S") & esProrroga && !CodOcurrencia.Equals(decimal.Zero))
                {

                    using (EOProceso.CaracteristicaOcurrenciaPrc Caracteristica = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                    {
                        decimal NumEncargado = new decimal();

                        NumEncargado = Caracteristica.OcurrenciaEnReferenciaAusencia(numVinculacion);//Obtiene el numero de vinculacion de la persona encargada del cargo
                        if (NumEncargado.Equals(decimal.Zero))
                            NumEncargado = Caracteristica.EncargadoPrimeraVinculacion(numVinculacion);//Obtiene el numero de vinculacion de la persona encargada del cargo

                        if (NumEncargado > decimal.Zero)
                        {
                            CaracteristicaOcurrencia_MEO ModeloInsertarCaracteristica = new CaracteristicaOcurrencia_MEO();//Nuevo modelo de caracteristica
                            using (var prcMetodos = new CargoDepOcurrenciaPrc(Motor))
                            {
                                // Here the titular is looked up for the holder's own ocurrencia,
                                // not through OcurrenciaReferencia.
                                ModeloInsertarCaracteristica.CODEMPLEADOTITULAR = prcMetodos.ObtenerCodEmpleadoTitular(CodOcurrencia);
                            }


                            if (ModeloInsertarCaracteristica.CODEMPLEADOTITULAR > decimal.Zero)
                            {
                                ModeloInsertarCaracteristica.CODOCURRENCIA = CodOcurrencia;
                                ModeloInsertarCaracteristica.FECHAINICIAL = fechaIni;
                                ModeloInsertarCaracteristica.FECHAFINAL = fechaFin;
                                ModeloInsertarCaracteristica.CODEMPLEADOREFERENCIA = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion, vinculacionDet);
                                ModeloInsertarCaracteristica.NUMVINCULACIONENCARGADA = NumEncargado;
                                ModeloInsertarCaracteristica.VACANTETEMPORALPRORROGACHECK = true;
                                ModeloInsertarCaracteristica.VACANTEDEFINITIVACONTINUIDADCHECK = false;
                                ModeloInsertarCaracteristica.CODMOTIVOOCURRENCIA = 0;
                                Caracteristica.Insertar(ModeloInsertarCaracteristica, false, false);
                            }
                        }
                    }
                }

                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    ValidarReglas();
                    EjecutarCambios();
                }
            }
        }

        /// <summary>
        /// Undoes a vinculación detalle recorded by the Gestionar overload that takes
        /// codOcurrenciaAnterior. It removes the detail's row on the referenced ocurrencia, points
        /// moved rows back to their earlier ocurrencia, and removes the detail's row on the
        /// holder's ocurrencia. When fechaIni is DBNull.Value nothing happens; otherwise fechaIni
        /// must box a DateTime for the casts to succeed.
        /// </summary>
        public void GestionarEliminar(decimal numVinculacion, decimal vinculacionDet, Object fechaIni)
        {
            /* En el caso de vinculacion parte de colaboracion dirigida si no hay fecha de ingreso no se puede eliminar la vinculacion_det */

            if (!fechaIni.Equals(DBNull.Value))
            {
                CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion_Detalle;

                /*ANTES Y DESDE LA FECHA DE INICIO DE LA COLABORACIÓN*/
                var Tmpllave = new Dictionary<string, string>()
                {
                      { "NumVinculacion", numVinculacion.ToString()},
                      { "FechaIni", ((DateTime)fechaIni).ToString("yyyyMMdd")}
                };

                Llave = JsonConvert.SerializeObject(Tmpllave);
                // A zero result from a lookup skips that removal without error, so repeating the
                // call for an already removed detail leaves that part alone.
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion, vinculacionDet);
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    if (!CodOcurrenciaHistoria.Equals(decimal.Zero))
                        GestionarEliminar();
                }

                /*ANTES Y DESDE LA FECHA DE INICIO DE LA COLABORACIÓN*/

                CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion_Detalle;

                Tmpllave = new Dictionary<string, string>()
                {
                      { "NumVinculacion", numVinculacion.ToString()},
                      { "FechaIni", ((DateTime)fechaIni).ToString("yyyyMMdd")}
                };

                Llave = JsonConvert.SerializeObject(Tmpllave);

                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion, vinculacionDet);
                // Selects rows by the holder's ocurrencia and the rebuilt key. Each row is sent
                // back to its CodOcurrenciaAnterior with the last two values cleared to
                // DBNull.Value, which reverses the move made when the detail was recorded.
                bdOcurrenciaHistoria.SeleccionarParaReversar(CodOcurrencia, Llave);

                OcurrenciaHistoriaDs.ReemplazosDataTable tabla = (OcurrenciaHistoriaDs.ReemplazosDataTable)bdOcurrenciaHistoria.DataSourceReemplazos;
                foreach (OcurrenciaHistoriaDs.ReemplazosRow fila in tabla.Rows)
                {
                    bdOcurrenciaHistoria.ReemplazarOcurrencia(fila.CodOcurrenciaHistoria, fila.CodOcurrenciaAnterior, DBNull.Value, DBNull.Value);
                }

                // CodOcurrencia still holds the holder lookup, because nothing in the loop changes
                // the instance fields.
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    if (!CodOcurrenciaHistoria.Equals(decimal.Zero))
                        GestionarEliminar();
                }
            }
        }

        /// <summary>
        /// Removes the history row written for one absence, trying the referenced ocurrencia first
        /// and then the holder's own. Only in the holder branch, and only when configuration 9107
        /// is "S", is the characteristic for that ocurrencia with FechaOcurrencia as its start also
        /// removed. Convert.ToDateTime turns a null FechaOcurrencia into DateTime.MinValue and
        /// throws FormatException on text that does not parse.
        /// </summary>
        public void GestionarEliminar(decimal numVinculacion, decimal secuenciaAusencia, decimal vinculacionDet, string FechaOcurrencia = null)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Ausencias;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()},
              { "SecuenciaAusencia", secuenciaAusencia.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion, vinculacionDet);
            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                if (!CodOcurrenciaHistoria.Equals(decimal.Zero))
                    GestionarEliminar();
            }
            else
            {
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion, vinculacionDet);
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    if (!CodOcurrenciaHistoria.Equals(decimal.Zero))
                        GestionarEliminar();

                    if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                    {
                        using (EOProceso.CaracteristicaOcurrenciaPrc Caracteristica = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                        {
                            Caracteristica.Eliminar(new CaracteristicaOcurrencia_MEO()
                            {
                                CODOCURRENCIA = CodOcurrencia,
                                FECHAINICIAL = Convert.ToDateTime(FechaOcurrencia)
                            }, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the vacation rows for every period that ValidarPeriodosDelEmpleado returns for
        /// the vinculación and Proceso, rebuilding the key for each period. The period is taken as
        /// the column's text, which must equal the text the vacation overloads wrote for the lookup
        /// to match. The origin is set again inside the loop because GestionarEliminar reloads the
        /// fields from rows.
        /// </summary>
        public void GestionarEliminar(decimal numVinculacion, decimal Proceso)
        {
            DataTable periodos = bdOcurrenciaHistoria.ValidarPeriodosDelEmpleado(numVinculacion, Proceso);
            foreach (DataRow row in periodos.Rows)
            {
                var Tmpllave = new Dictionary<string, string>()
                {
                  { "NumVinculacion", numVinculacion.ToString()},
                  { "Periodo", row["Periodo"].ToString()}
                };
                Llave = JsonConvert.SerializeObject(Tmpllave);
                CodOrigenOcurrencia = EnumOrigenOcurrencia.Vacaciones;
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    if (!CodOcurrenciaHistoria.Equals(decimal.Zero))
                        GestionarEliminar();
                }
                else
                {
                    CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                    if (!CodOcurrencia.Equals(decimal.Zero))
                    {
                        CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                        if (!CodOcurrenciaHistoria.Equals(decimal.Zero))
                            GestionarEliminar();
                    }
                }
            }
        }

        /// <summary>
        /// Returns Eliminada when the ocurrencia is flagged as eliminated, or when no state is
        /// found for the date (zero). Otherwise it casts the stored number to the enum without
        /// checking that the value is defined.
        /// </summary>
        public EnumEstadoOcurrencia ObtenerEstadoOcurrencia(decimal codOcurrencia, DateTime fecha)
        {
            if (bdOcurrenciaHistoria.EsOcurrenciaEliminada(codOcurrencia))
                return EnumEstadoOcurrencia.Eliminada;
            else
            {
                decimal codEstadoOcurrencia = bdOcurrenciaHistoria.ObtenerCodEstadoOcurrencia(codOcurrencia, fecha);
                if (codEstadoOcurrencia.Equals(decimal.Zero))
                    return EnumEstadoOcurrencia.Eliminada;
                else
                    return (EnumEstadoOcurrencia)codEstadoOcurrencia;
            }
        }

        /// <summary>
        /// Follows the same rules as ObtenerEstadoOcurrencia, but reads the latest state instead of
        /// the state on a date.
        /// </summary>
        public EnumEstadoOcurrencia ObtenerUltimoEstadoOcurrencia(decimal codOcurrencia)
        {
            if (bdOcurrenciaHistoria.EsOcurrenciaEliminada(codOcurrencia))
                return EnumEstadoOcurrencia.Eliminada;
            else
            {
                decimal codEstadoOcurrencia = bdOcurrenciaHistoria.ObtenerUltimoCodEstadoOcurrencia(codOcurrencia);
                if (codEstadoOcurrencia.Equals(decimal.Zero))
                    return EnumEstadoOcurrencia.Eliminada;
                else
                    return (EnumEstadoOcurrencia)codEstadoOcurrencia;
            }
        }

        /// <summary>
        /// Appends a history row with state 7 and origin 1 passed as raw numbers, starting now,
        /// with an open end and no vinculación or key. The key is the current maximum plus one, so
        /// a maximum of 41 gives 42. That key stays in CodOcurrenciaHistoria, and Ciclo is set to
        /// 1.
        /// </summary>
        public void InsertarXEliminacion(decimal codOcurrencia)
        {
            CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerMaxSecuencia() + 1;
            Ciclo = 1;

            bdOcurrenciaHistoria.Insertar(CodOcurrenciaHistoria, codOcurrencia, Ciclo, 7, DateTime.Now, DBNull.Value, 1, DBNull.Value, DBNull.Value, "");
        }

        /// <summary>
        /// Builds the filtered listing command and returns it without running it. Cargo types "1"
        /// and "2" take the cargo list from configuration 6024 and any other value from 6025, each
        /// with default "0"; codCargoTipo must not be null because Equals is called on it. An empty
        /// state filter becomes the default list "1,2,5,4". Every other empty filter becomes
        /// DBNull.Value, and codOcurrencia is passed only when numeric, so non-numeric text is
        /// dropped rather than rejected.
        /// </summary>
        public IDbCommand CargarFiltro(string columnas, string orden, string codCargoTipo, DateTime fechaCorte, string codEstadoOcurrencia, string codOcurrencia, string codCargoEmpresa,
          string codDependencia, string codDependenciaTipoNivel1, string codDependenciaNivel2, string codDependenciaNivel3, string codDependenciaTipoNivel4, string codProyecto, string codTurno,
          string codCargoNivel, string grado, string codNivelDicta, string codFuncion, string reservada, string ocupacionFutura)
        {
            string codCargoTPAdministrativo;
            if (codCargoTipo.Equals("1") || codCargoTipo.Equals("2"))
                codCargoTPAdministrativo = Motor.LeerConfiguracion(6024, "0");
            else
                codCargoTPAdministrativo = Motor.LeerConfiguracion(6025, "0");

            string codEstadosOcurrencia;
            if (String.IsNullOrEmpty(codEstadoOcurrencia))
                codEstadosOcurrencia = string.Format("{0},{1},{2},{3}", 1, 2, 5, 4);
            else
                codEstadosOcurrencia = codEstadoOcurrencia;

            Object tempcodOcurrencia = DBNull.Value;
            if (Validar.EsNumero(codOcurrencia))
                tempcodOcurrencia = Convert.ToDecimal(codOcurrencia);

            Object tempcodCargoEmpresa = DBNull.Value;
            if (!String.IsNullOrEmpty(codCargoEmpresa))
                tempcodCargoEmpresa = codCargoEmpresa;

            Object tempcodDependencia = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependencia))
                tempcodDependencia = codDependencia;

            Object tempcodDependenciaTipoNivel1 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaTipoNivel1))
                tempcodDependenciaTipoNivel1 = codDependenciaTipoNivel1;

            Object tempcodDependenciaNivel2 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaNivel2))
                tempcodDependenciaNivel2 = codDependenciaNivel2;

            Object tempcodDependenciaNivel3 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaNivel3))
                tempcodDependenciaNivel3 = codDependenciaNivel3;

            Object tempcodDependenciaTipoNivel4 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaTipoNivel4))
                tempcodDependenciaTipoNivel4 = codDependenciaTipoNivel4;

            Object tempcodProyecto = DBNull.Value;
            if (!String.IsNullOrEmpty(codProyecto))
                tempcodProyecto = codProyecto;

            Object tempcodTurno = DBNull.Value;
            if (!String.IsNullOrEmpty(codTurno))
                tempcodTurno = codTurno;

            Object tempcodCargoNivel = DBNull.Value;
            if (!String.IsNullOrEmpty(codCargoNivel))
                tempcodCargoNivel = codCargoNivel;

            Object tempgrado = DBNull.Value;
            if (!String.IsNullOrEmpty(grado))
                tempgrado = grado;

            Object tempcodNivelDicta = DBNull.Value;
            if (!String.IsNullOrEmpty(codNivelDicta))
                tempcodNivelDicta = codNivelDicta;

            Object tempcodFuncion = DBNull.Value;
            if (!String.IsNullOrEmpty(codFuncion))
                tempcodFuncion = codFuncion;

            Object tempreservada = DBNull.Value;
            if (!String.IsNullOrEmpty(reservada))
                tempreservada = reservada;

            Object tempocupacionFutura = DBNull.Value;
            if (!String.IsNullOrEmpty(ocupacionFutura))
                tempocupacionFutura = ocupacionFutura;

            return bdOcurrenciaHistoria.CargarFiltro(columnas, orden, codCargoTPAdministrativo, fechaCorte, codEstadosOcurrencia, tempcodOcurrencia, tempcodCargoEmpresa, tempcodDependencia,
              tempcodDependenciaTipoNivel1, tempcodDependenciaNivel2, tempcodDependenciaNivel3, tempcodDependenciaTipoNivel4, tempcodProyecto, tempcodTurno, tempcodCargoNivel,
              tempgrado, tempcodNivelDicta, tempcodFuncion, tempreservada, tempocupacionFutura);
        }

        /// <summary>
        /// Builds the listing, runs it and returns a filled DataTable. Unlike CargarFiltro, it
        /// takes no cut-off date, passes codCargoTipo through without a configuration lookup, and
        /// adds the prórroga and continuity filters. FiltroSeleccionar "3" selects the Excel
        /// command built from the same arguments; any other value, null included, selects the
        /// regular one.
        /// </summary>
        public DataTable CargarFiltroMVC(string columnas, string orden, string codCargoTipo, string codEstadoOcurrencia, string codOcurrencia, string codCargoEmpresa,
          string codDependencia, string codDependenciaTipoNivel1, string codDependenciaNivel2, string codDependenciaNivel3, string codDependenciaTipoNivel4, string codProyecto,
          string codTurno, string codCargoNivel, string grado, string codNivelDicta, string codFuncion, string reservada, string ocupacionFutura, string VacTempProrroga, string VacDefContinuidad, string FiltroSeleccionar)
        {
            string codEstadosOcurrencia;
            if (String.IsNullOrEmpty(codEstadoOcurrencia))
                codEstadosOcurrencia = string.Format("{0},{1},{2},{3}", 1, 2, 5, 4);
            else
                codEstadosOcurrencia = codEstadoOcurrencia;

            Object tempcodOcurrencia = DBNull.Value;
            if (Validar.EsNumero(codOcurrencia))
                tempcodOcurrencia = Convert.ToDecimal(codOcurrencia);

            Object tempcodCargoEmpresa = DBNull.Value;
            if (!String.IsNullOrEmpty(codCargoEmpresa))
                tempcodCargoEmpresa = codCargoEmpresa;

            Object tempcodDependencia = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependencia))
                tempcodDependencia = codDependencia;

            Object tempcodDependenciaTipoNivel1 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaTipoNivel1))
                tempcodDependenciaTipoNivel1 = codDependenciaTipoNivel1;

            Object tempcodDependenciaNivel2 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaNivel2))
                tempcodDependenciaNivel2 = codDependenciaNivel2;

            Object tempcodDependenciaNivel3 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaNivel3))
                tempcodDependenciaNivel3 = codDependenciaNivel3;

            Object tempcodDependenciaTipoNivel4 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaTipoNivel4))
                tempcodDependenciaTipoNivel4 = codDependenciaTipoNivel4;

            Object tempcodProyecto = DBNull.Value;
            if (!String.IsNullOrEmpty(codProyecto))
                tempcodProyecto = codProyecto;

            Object tempcodTurno = DBNull.Value;
            if (!String.IsNullOrEmpty(codTurno))
                tempcodTurno = codTurno;

            Object tempcodCargoNivel = DBNull.Value;
            if (!String.IsNullOrEmpty(codCargoNivel))
                tempcodCargoNivel = codCargoNivel;

            Object tempgrado = DBNull.Value;
            if (!String.IsNullOrEmpty(grado))
                tempgrado = grado;

            Object tempcodNivelDicta = DBNull.Value;
            if (!String.IsNullOrEmpty(codNivelDicta))
                tempcodNivelDicta = codNivelDicta;

            Object tempcodFuncion = DBNull.Value;
            if (!String.IsNullOrEmpty(codFuncion))
                tempcodFuncion = codFuncion;

            Object tempreservada = DBNull.Value;
            if (!String.IsNullOrEmpty(reservada))
                tempreservada = reservada;

            Object tempocupacionFutura = DBNull.Value;
            if (!String.IsNullOrEmpty(ocupacionFutura))
                tempocupacionFutura = ocupacionFutura;

            // These two are built in reverse order, but both calls pass prórroga first and
            // continuity second, matching the parameter list.
            Object tempocupacionVacDefConti = DBNull.Value;
            if (!String.IsNullOrEmpty(VacDefContinuidad))
                tempocupacionVacDefConti = VacDefContinuidad;

            Object tempocupacionVacTempPro = DBNull.Value;
            if (!String.IsNullOrEmpty(VacTempProrroga))
                tempocupacionVacTempPro = VacTempProrroga;

            DataTable Tabla = new DataTable();

            IDbCommand comando;
            if (FiltroSeleccionar == "3")
                comando = bdOcurrenciaHistoria.CargarFiltroMVCExcel(columnas, orden, codCargoTipo, codEstadosOcurrencia, tempcodOcurrencia, tempcodCargoEmpresa, tempcodDependencia,
                  tempcodDependenciaTipoNivel1, tempcodDependenciaNivel2, tempcodDependenciaNivel3, tempcodDependenciaTipoNivel4, tempcodProyecto, tempcodTurno, tempcodCargoNivel,
                  tempgrado, tempcodNivelDicta, tempcodFuncion, tempreservada, tempocupacionFutura, tempocupacionVacTempPro, tempocupacionVacDefConti);
            else
                comando = bdOcurrenciaHistoria.CargarFiltroMVC(columnas, orden, codCargoTipo, codEstadosOcurrencia, tempcodOcurrencia, tempcodCargoEmpresa, tempcodDependencia,
                  tempcodDependenciaTipoNivel1, tempcodDependenciaNivel2, tempcodDependenciaNivel3, tempcodDependenciaTipoNivel4, tempcodProyecto, tempcodTurno, tempcodCargoNivel,
                  tempgrado, tempcodNivelDicta, tempcodFuncion, tempreservada, tempocupacionFutura, tempocupacionVacTempPro, tempocupacionVacDefConti);
            // Tabla is created before the call, so the method always returns this instance,
            // however many rows were loaded.
            Motor.CargarDatos(Tabla, comando);
            return Tabla;
        }

        /// <summary>
        /// Passes the ocurrencia straight to the data layer and returns its command without running
        /// it.
        /// </summary>
        public IDbCommand CargarEvolucion(decimal codOcurrencia)
        {
            return bdOcurrenciaHistoria.CargarEvolucion(codOcurrencia);
        }

        /// <summary>
        /// Writes the working fields. It inserts a row when CodOcurrenciaHistoria is zero;
        /// otherwise it updates that row's state, dates and vinculación, leaving its origin and key
        /// unchanged. Each nullable value goes as DBNull.Value when its Es...Null flag is set.
        /// Every caller runs ValidarReglas first.
        /// </summary>
        private void EjecutarCambios()
        {
            Object tempFechaFin = DBNull.Value;
            if (!EsFechaFinNull)
                tempFechaFin = FechaFin;

            Object tempNumVinculacion = DBNull.Value;
            if (!EsNumVinculacionNull)
                tempNumVinculacion = NumVinculacion;

            Object tempLlave = DBNull.Value;
            if (!EsLlaveNull)
                tempLlave = Llave;

            if (CodOcurrenciaHistoria.Equals(decimal.Zero))
                Insertar(CodOcurrencia, CodEstadoOcurrencia, FechaIni, tempFechaFin, CodOrigenOcurrencia, tempNumVinculacion, tempLlave);
            else
                Actualizar(CodOcurrenciaHistoria, CodEstadoOcurrencia, FechaIni, tempFechaFin, tempNumVinculacion);

            // Reaching Ocupada also appends a cargo history entry numbered one past the last, so 4
            // becomes 5. It uses action "U", the reason from configuration 6033 (default 96), the
            // current time and the certificate user, and then calls LimpiarDatosReserva for the
            // ocurrencia.
            if (CodEstadoOcurrencia.Equals(EnumEstadoOcurrencia.Ocupada))
            {
                decimal consecutivoHistoria = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(CodOcurrencia) + 1;
                // A non-numeric configuration value makes Convert.ToDecimal throw here, after the
                // history row has already been written.
                decimal codRazon = Convert.ToDecimal(Motor.LeerConfiguracion(6033, "96"));
                bdCargoDepOcurrencia.InsertarHistoria(CodOcurrencia, consecutivoHistoria, "U", codRazon, DBNull.Value, DateTime.Now, Motor.Certificado.Usuario, DBNull.Value, DBNull.Value);
                bdCargoDepOcurrencia.LimpiarDatosReserva(CodOcurrencia);
            }

            // Reaching Eliminada flags the whole ocurrencia as eliminated, which
            // ObtenerEstadoOcurrencia checks before looking at any dated state.
            if (CodEstadoOcurrencia.Equals(EnumEstadoOcurrencia.Eliminada))
            {
                decimal consecutivoHistoria = bdCargoDepOcurrencia.ObtenerConsecutivoHistoria(CodOcurrencia) + 1;
                decimal codRazon = Convert.ToDecimal(Motor.LeerConfiguracion(6032, "97"));
                bdOcurrenciaHistoria.MarcarComoOcurrenciaEliminada(CodOcurrencia);
            }
        }

        /// <summary>
        /// Deletes the row held in CodOcurrenciaHistoria after checking the history around it. The
        /// row before it must exist, or ApplicationException is raised, so the first row of an
        /// ocurrencia cannot be removed this way. The earlier row's state and dates are then
        /// checked against any later row, because after the delete those two rows meet. On return,
        /// the instance fields describe the earlier row.
        /// </summary>
        private void GestionarEliminar()
        {
            // The key is saved first because Seleccionar overwrites CodOcurrenciaHistoria.
            decimal codOcurrenciaHistoria = CodOcurrenciaHistoria;

            /*REGISTRO QUE TRATO DE ELIMINAR*/
            Seleccionar(codOcurrenciaHistoria);

            /*NECESITO REVISAR SI EL REGISTRO POR ELIMIDAR ESTÁ DENTRO DE UN PERIODO DE OCUPACION O DE ENCARGO. SI ALGUNO DE LOS DOS SE VA A ELIMINAR HAY QUE REVISAR EL SIGUIENTE REGISTROS.*/
            decimal codOcurrenciaHistoriaAnterior = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoriaAnterior(CodOcurrencia, FechaIni, codOcurrenciaHistoria);

            if (codOcurrenciaHistoriaAnterior.Equals(decimal.Zero))
                throw new ApplicationException(string.Format("Ocurrencia: {0}. Error obteniendo el código de ocurrencia anterior", CodOcurrencia));

            // Loading the earlier row replaces the fields, so the later-row check below uses that
            // row's state, dates and vinculación together with the key of the row being deleted.
            Seleccionar(codOcurrenciaHistoriaAnterior);

            Object fechaFinTemp = DBNull.Value;
            if (!EsFechaFinNull)
                fechaFinTemp = FechaFin;

            decimal codOcurrenciaHistoriaPosterior = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoriaPosterior(CodOcurrencia, FechaIni, fechaFinTemp, codOcurrenciaHistoria);

            if (!codOcurrenciaHistoriaPosterior.Equals(decimal.Zero))
            {
                if (!bdOcurrenciaHistoria.EsRegistroPosteriorValido(CodOcurrencia, (decimal)CodEstadoOcurrencia, FechaIni, fechaFinTemp, NumVinculacion, codOcurrenciaHistoria))
                    throw new ApplicationException(string.Format("Ocurrencia {0}: No se puede ir al estado {1}. Se identifica un conflicto con el registro posterior dentro del historial de la ocurrencia",
                      CodOcurrencia, CodEstadoOcurrencia.ToString().ToUpperInvariant()));
            }
            Eliminar(codOcurrenciaHistoria);
        }

        /// <summary>
        /// Maps the three codes to a state through the data layer. Any number that is not a
        /// declared member of EnumEstadoOcurrencia raises ApplicationException naming all three
        /// inputs, and esReferencia adds the word referencia to the message.
        /// </summary>
        private EnumEstadoOcurrencia ObtenerEstadoXSituacionPlanta(decimal codSituacionLaboral, decimal codNivelContratacion, decimal codVinculacionNovedad, bool esReferencia)
        {
            EnumEstadoOcurrencia estadoOcurrencia = (EnumEstadoOcurrencia)bdOcurrenciaHistoria.ObtenerEstadoXSituacionPlanta(codSituacionLaboral, codNivelContratacion, codVinculacionNovedad, esReferencia);
            if (!Enum.IsDefined(typeof(EnumEstadoOcurrencia), estadoOcurrencia))
            {
                string txtReferencia = esReferencia ? " referencia" : string.Empty;
                throw new ApplicationException(string.Format("Ocurrencia {0}: No se ha configurado un estado de ocurrencia{1} que corresponda a la situacion laboral {2}, nivel de contratación {3}, vinculación novedad {4}",
                  CodOcurrencia, txtReferencia, codSituacionLaboral, codNivelContratacion, codVinculacionNovedad));
            }

            return estadoOcurrencia;
        }

        /// <summary>
        /// Checks the working fields before a write and throws ApplicationException at the first
        /// rule that fails. Ocupada is allowed only for the titular's vinculación, or when there is
        /// no titular (zero). The data-layer rule check always runs. The later-row conflict check
        /// runs only when validarRegistroPosterior is true and a later row exists.
        /// </summary>
        private void ValidarReglas(bool validarRegistroPosterior = true)
        {
            if (CodEstadoOcurrencia.Equals(EnumEstadoOcurrencia.Ocupada))
            {
                decimal numVinculacionTitular = bdOcurrenciaHistoria.ObtenerNumVinculacionTitular(CodOcurrencia, 3, 1, CodOcurrenciaHistoria);
                // Example: with titular 15, NumVinculacion 15 passes while NumVinculacion 22
                // throws and names 15. With titular 0, any vinculación passes.
                if (!numVinculacionTitular.Equals(decimal.Zero) && !numVinculacionTitular.Equals(NumVinculacion))
                    throw new ApplicationException(string.Format("Ocurrencia {0}. Solo el titular de la ocurrencia puede ocuparla. Titular de la ocurrencia: {1}",
                      CodOcurrencia, numVinculacionTitular));
            }
            if (!bdOcurrenciaHistoria.EsRegistroValido(CodOcurrencia, (decimal)CodEstadoOcurrencia, FechaIni, NumVinculacion, CodOcurrenciaHistoria))
                throw new ApplicationException(string.Format("Ocurrencia {0}: No se puede ir al estado {1}. Por favor valide las reglas definidas para esta caso",
                  CodOcurrencia, CodEstadoOcurrencia.ToString().ToUpperInvariant()));

            if (validarRegistroPosterior)
            {
                Object fechaFinTemp = DBNull.Value;
                if (!EsFechaFinNull)
                    fechaFinTemp = FechaFin;

                if (!bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoriaPosterior(CodOcurrencia, FechaIni, fechaFinTemp,
                  CodOcurrenciaHistoria).Equals(decimal.Zero))
                {
                    if (!bdOcurrenciaHistoria.EsRegistroPosteriorValido(CodOcurrencia, (decimal)CodEstadoOcurrencia, FechaIni, fechaFinTemp, NumVinculacion, CodOcurrenciaHistoria))
                        throw new ApplicationException(string.Format("Ocurrencia {0}: No se puede ir al estado {1}. Se identifica un conflicto con el registro posterior dentro del historial de la ocurrencia",
                          CodOcurrencia, CodEstadoOcurrencia.ToString().ToUpperInvariant()));
                }
            }
        }

        /// <summary>
        /// Handles retirement for an ocurrencia given by the caller, in its own transaction. Here
        /// the row is Vacante_Temporal rather than Vacante_Definitiva, and configuration 6573 "S"
        /// closes it on the retirement date. The apply, update and undo branches then match the
        /// holder pass of the retirement overloads.
        /// </summary>
        public void GestionarOcurrenciaRetiro(decimal numVinculacion, Object fechaRetiro, decimal codOcurrencia)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vinculacion;
            CodOcurrencia = codOcurrencia;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);
            if (fechaRetiro != DBNull.Value)
                FechaIni = (DateTime)fechaRetiro;

            EsFechaFinNull = true;

            try
            {
                Motor.BeginTransaction();

                CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);

                if (CodOcurrenciaHistoria.Equals(decimal.Zero))
                {
                    if (fechaRetiro != DBNull.Value)
                    {
                        if (Motor.LeerConfiguracion(6573, "N") == "S")
                        {
                            EsFechaFinNull = false;
                            FechaFin = (DateTime)fechaRetiro;
                        }

                        ValidarReglas(false);
                        EjecutarCambios();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                    }
                }
                else
                {
                    if (fechaRetiro == DBNull.Value)
                    {
                        GestionarEliminar();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, true);
                    }
                    else
                    {
                        if (Motor.LeerConfiguracion(6573, "N") == "S")
                        {
                            EsFechaFinNull = false;
                            FechaFin = (DateTime)fechaRetiro;
                        }

                        ValidarReglas(false);
                        EjecutarCambios();
                        GestionarOcurrenciaEnFechasPosterioresARetiro(CodOcurrencia, NumVinculacion, FechaIni, false);
                    }
                }

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Copies one history row into the instance fields. With zero or several matches Existe
        /// becomes false and no other field changes, so the fields keep their earlier values.
        /// EsNumVinculacionNull and EsLlaveNull are set here from the row (Gestionar clears them for
        /// the rows it builds), and EjecutarCambios reads them.
        /// </summary>
        private void Seleccionar(decimal codOcurrenciaHistoria)
        {
            bdOcurrenciaHistoria.Seleccionar(codOcurrenciaHistoria);
            OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEODataTable tabla = (OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEODataTable)bdOcurrenciaHistoria.DataSource;
            if (tabla.Rows.Count == 1)
            {
                OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEORow fila = (OcurrenciaHistoriaDs.OCURRENCIAHISTORIA_TEORow)tabla.Rows[0];
                CodOcurrenciaHistoria = fila.CODOCURRENCIAHISTORIA;
                CodOcurrencia = fila.CODOCURRENCIA;
                Ciclo = fila.CICLO;
                CodEstadoOcurrencia = (EnumEstadoOcurrencia)fila.CODESTADOOCURRENCIA;
                FechaIni = fila.FECHAINI;
                EsFechaFinNull = fila.IsFECHAFINNull();
                if (!EsFechaFinNull)
                    FechaFin = fila.FECHAFIN;
                CodOrigenOcurrencia = (EnumOrigenOcurrencia)fila.CODORIGENOCURRENCIA;
                EsNumVinculacionNull = fila.IsNUMVINCULACIONNull();
                if (!EsNumVinculacionNull)
                    NumVinculacion = fila.NUMVINCULACION;
                EsLlaveNull = fila.IsLLAVENull();
                if (!EsLlaveNull)
                    Llave = fila.LLAVE;

                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Splits a period's vacation row around an interruption from fechaIni to fechaFin. The
        /// existing row is first cut to end the day before fechaIni, with its start and original
        /// end read back from the database. If the original end falls after fechaFin, the
        /// interruption gets its own row and a new Vacante_Temporal row covers the rest; otherwise
        /// only the interruption row is added. With Ausencia true the interruption row is skipped.
        /// Example with day numbers: a row for days 1 to 20 and an interruption on days 5 to 8
        /// become rows 1–4, 5–8 and 9–20.
        /// </summary>
        public void Gestionar(decimal numVinculacion, DateTime fechaIni,
         DateTime fechaFin, decimal Motivo, bool Ausencia, decimal periodo)
        {
            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vacaciones;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()},
              { "Periodo", periodo.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);

            // EsFechaFinNull is not set here, so the cut end date is written only if the flag is
            // already false on this instance.
            FechaFin = fechaIni.AddDays(-1);

            CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);

            DateTime FechaFinTemp;

            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                // The start and end come back as text and are parsed with DateTime.Parse under the
                // current culture; text that does not parse throws FormatException. FechaFinTemp
                // keeps the original end before the update replaces it.
                FechaIni = DateTime.Parse(bdOcurrenciaHistoria.ObtenerFechaIni(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave));
                FechaFinTemp = DateTime.Parse(bdOcurrenciaHistoria.ObtenerFechaFin(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave));
                CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                ValidarReglas();
                EjecutarCambios();
            }
            else
            {
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                FechaIni = DateTime.Parse(bdOcurrenciaHistoria.ObtenerFechaIni(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave));
                FechaFinTemp = DateTime.Parse(bdOcurrenciaHistoria.ObtenerFechaFin(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave));
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                    ValidarReglas();
                    EjecutarCambios();
                }
            }

            // Only the date parts are compared. Example: an original end on day 20 and an
            // interruption ending on day 8 put the interruption in the middle.
            if (FechaFinTemp.Date > fechaFin.Date)
            {
                //Ausencia pequeña que está en medio
                FechaIni = fechaIni;
                FechaFin = fechaFin;

                // Motivo 7 or 8 makes the interruption Ocupada; any other motivo keeps it
                // Vacante_Temporal.
                if (Motivo == 7 || Motivo == 8)
                {
                    CodEstadoOcurrencia = EnumEstadoOcurrencia.Ocupada;
                }
                else
                {
                    CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;
                }

                if (!Ausencia)
                {
                    CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
                    if (!CodOcurrencia.Equals(decimal.Zero))
                    {
                        // Setting the key to zero forces EjecutarCambios to insert a new row
                        // instead of updating the row that was just cut.
                        CodOcurrenciaHistoria = 0;
                        ValidarReglas();
                        EjecutarCambios();
                    }
                    else
                    {
                        CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                        if (!CodOcurrencia.Equals(decimal.Zero))
                        {
                            CodOcurrenciaHistoria = 0;
                            ValidarReglas();
                            EjecutarCambios();
                        }
                    }
                }

                // The key is serialized again from the same pairs, so the remaining row carries
                // the same period key.
                Llave = JsonConvert.SerializeObject(Tmpllave);

                // The remaining row starts the day after the interruption and runs to the original
                // end, for example days 9 to 20.
                FechaIni = fechaFin.AddDays(1);
                FechaFin = FechaFinTemp;
                CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
                // Zero again, so this remaining row is inserted rather than updating the
                // interruption row.
                CodOcurrenciaHistoria = 0;
                if (!CodOcurrencia.Equals(decimal.Zero))
                {
                    ValidarReglas();
                    EjecutarCambios();
                }
                else
                {
                    CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                    if (!CodOcurrencia.Equals(decimal.Zero))
                    {
                        ValidarReglas();
                        EjecutarCambios();
                    }
                }
            }
            else
            {
                //Ausencia de principio del horario                
                if (!Ausencia)
                {
                    // The interruption reaches the original end, so a single row runs from
                    // fechaIni to that end. With Motivo 7 or 8 it becomes Ocupada and is left
                    // open-ended instead.
                    FechaIni = fechaIni;
                    FechaFin = FechaFinTemp;

                    if (Motivo == 7 || Motivo == 8)
                    {
                        CodEstadoOcurrencia = EnumEstadoOcurrencia.Ocupada;
                        EsFechaFinNull = true;
                    }
                    else
                    {
                        CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;
                    }

                    CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);
                    CodOcurrenciaHistoria = 0;
                    if (!CodOcurrencia.Equals(decimal.Zero))
                    {
                        ValidarReglas();
                        EjecutarCambios();
                    }
                    else
                    {
                        CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                        if (!CodOcurrencia.Equals(decimal.Zero))
                        {
                            ValidarReglas();
                            EjecutarCambios();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks, without writing anything, that a vacation history row exists for the vinculación
        /// and period, using the same lookups as the splitting overload. It throws
        /// ApplicationException when the start-date lookup answers "0". The working fields stay set
        /// afterwards; CodOcurrenciaHistoria is filled only in the holder branch.
        /// </summary>
        public void ValidarOcurrenciaHistoria(decimal numVinculacion, DateTime fechaIni,
        DateTime fechaFin, decimal Motivo, bool Ausencia, decimal periodo)
        {

            CodOrigenOcurrencia = EnumOrigenOcurrencia.Vacaciones;
            NumVinculacion = numVinculacion;

            var Tmpllave = new Dictionary<string, string>()
            {
              { "NumVinculacion", numVinculacion.ToString()},
              { "Periodo", periodo.ToString()}
            };

            Llave = JsonConvert.SerializeObject(Tmpllave);

            FechaFin = fechaIni.AddDays(-1);

            CodEstadoOcurrencia = EnumEstadoOcurrencia.Vacante_Temporal;

            CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrenciaRef(numVinculacion);

            string FechaFinTemp;

            if (!CodOcurrencia.Equals(decimal.Zero))
            {
                FechaFinTemp = bdOcurrenciaHistoria.ObtenerFechaIni(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                // The text "0" is treated as no row found.
                if (FechaFinTemp.Equals("0"))
                {
                    throw new ApplicationException("No se encuentra un historico de ocurrencia, porfavor validarlo. ");
                }
            }
            else
            {
                CodOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(numVinculacion);
                FechaFinTemp = bdOcurrenciaHistoria.ObtenerFechaIni(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                if (FechaFinTemp.Equals("0"))
                {
                    throw new ApplicationException("No se encuentra un historico de ocurrencia, porfavor validarlo. ");
                }
                else
                {
                    CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerCodOcurrenciaHistoria(CodOcurrencia, (decimal)CodOrigenOcurrencia, Llave);
                }
            }

        }

        /// <summary>
        /// Works like CargarFiltro but also passes the prórroga and continuity filters and builds
        /// its command through CargarFiltro2. The cargo-type configuration and the default state
        /// list follow the same rules as CargarFiltro.
        /// </summary>
        public IDbCommand CampoEstado(string columnas, string orden, string codCargoTipo, DateTime fechaCorte, string codEstadoOcurrencia, string codOcurrencia, string codCargoEmpresa,
         string codDependencia, string codDependenciaTipoNivel1, string codDependenciaNivel2, string codDependenciaNivel3, string codDependenciaTipoNivel4, string codProyecto, string codTurno,
         string codCargoNivel, string grado, string codNivelDicta, string codFuncion, string reservada, string ocupacionFutura, string VacTempProrroga, string VacDefContinuidad)
        {
            string codCargoTPAdministrativo;
            if (codCargoTipo.Equals("1") || codCargoTipo.Equals("2"))
                codCargoTPAdministrativo = Motor.LeerConfiguracion(6024, "0");
            else
                codCargoTPAdministrativo = Motor.LeerConfiguracion(6025, "0");

            string codEstadosOcurrencia;
            if (String.IsNullOrEmpty(codEstadoOcurrencia))
                codEstadosOcurrencia = string.Format("{0},{1},{2},{3}", 1, 2, 5, 4);
            else
                codEstadosOcurrencia = codEstadoOcurrencia;

            Object tempcodOcurrencia = DBNull.Value;
            if (Validar.EsNumero(codOcurrencia))
                tempcodOcurrencia = Convert.ToDecimal(codOcurrencia);

            Object tempcodCargoEmpresa = DBNull.Value;
            if (!String.IsNullOrEmpty(codCargoEmpresa))
                tempcodCargoEmpresa = codCargoEmpresa;

            Object tempcodDependencia = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependencia))
                tempcodDependencia = codDependencia;

            Object tempcodDependenciaTipoNivel1 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaTipoNivel1))
                tempcodDependenciaTipoNivel1 = codDependenciaTipoNivel1;

            Object tempcodDependenciaNivel2 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaNivel2))
                tempcodDependenciaNivel2 = codDependenciaNivel2;

            Object tempcodDependenciaNivel3 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaNivel3))
                tempcodDependenciaNivel3 = codDependenciaNivel3;

            Object tempcodDependenciaTipoNivel4 = DBNull.Value;
            if (!String.IsNullOrEmpty(codDependenciaTipoNivel4))
                tempcodDependenciaTipoNivel4 = codDependenciaTipoNivel4;

            Object tempcodProyecto = DBNull.Value;
            if (!String.IsNullOrEmpty(codProyecto))
                tempcodProyecto = codProyecto;

            Object tempcodTurno = DBNull.Value;
            if (!String.IsNullOrEmpty(codTurno))
                tempcodTurno = codTurno;

            Object tempcodCargoNivel = DBNull.Value;
            if (!String.IsNullOrEmpty(codCargoNivel))
                tempcodCargoNivel = codCargoNivel;

            Object tempgrado = DBNull.Value;
            if (!String.IsNullOrEmpty(grado))
                tempgrado = grado;

            Object tempcodNivelDicta = DBNull.Value;
            if (!String.IsNullOrEmpty(codNivelDicta))
                tempcodNivelDicta = codNivelDicta;

            Object tempcodFuncion = DBNull.Value;
            if (!String.IsNullOrEmpty(codFuncion))
                tempcodFuncion = codFuncion;

            Object tempreservada = DBNull.Value;
            if (!String.IsNullOrEmpty(reservada))
                tempreservada = reservada;

            Object tempocupacionFutura = DBNull.Value;
            if (!String.IsNullOrEmpty(ocupacionFutura))
                tempocupacionFutura = ocupacionFutura;

            Object tempocupacionvaDeCo = DBNull.Value;
            if (!String.IsNullOrEmpty(VacDefContinuidad))
                tempocupacionvaDeCo = VacDefContinuidad;

            Object tempocupacionvaTeP = DBNull.Value;
            if (!String.IsNullOrEmpty(VacTempProrroga))
                tempocupacionvaTeP = VacTempProrroga;

            return bdOcurrenciaHistoria.CargarFiltro2(columnas, orden, codCargoTPAdministrativo, fechaCorte, codEstadosOcurrencia, tempcodOcurrencia, tempcodCargoEmpresa, tempcodDependencia,
              tempcodDependenciaTipoNivel1, tempcodDependenciaNivel2, tempcodDependenciaNivel3, tempcodDependenciaTipoNivel4, tempcodProyecto, tempcodTurno, tempcodCargoNivel,
              tempgrado, tempcodNivelDicta, tempcodFuncion, tempreservada, tempocupacionFutura,  tempocupacionvaTeP, tempocupacionvaDeCo);
        }


        #region Metodos de insercion/actualizacion/eliminacion
        /// <summary>
        /// Takes the next key as the maximum plus one and stores it in CodOcurrenciaHistoria, so
        /// after an insert the instance refers to the new row. Ciclo always starts at 1.
        /// </summary>
        private void Insertar(decimal codOcurrencia, EnumEstadoOcurrencia codEstadoOcurrencia, DateTime fechaIni, Object fechaFin, EnumOrigenOcurrencia codOrigenOcurrencia, Object numVinculacion, Object llave)
        {
            CodOcurrenciaHistoria = bdOcurrenciaHistoria.ObtenerMaxSecuencia() + 1;
            Ciclo = 1;

            bdOcurrenciaHistoria.Insertar(CodOcurrenciaHistoria, codOcurrencia, Ciclo, (decimal)codEstadoOcurrencia, fechaIni, fechaFin, (decimal)codOrigenOcurrencia, numVinculacion, llave, "");

        }

        /// <summary>
        /// Changes only the state, the dates and the vinculación; the row keeps the origin and key
        /// it was first written with.
        /// </summary>
        private void Actualizar(decimal codOcurrenciaHistoria, EnumEstadoOcurrencia codEstadoOcurrencia, DateTime fechaIni, Object fechaFin, Object numVinculacion)
        {
            bdOcurrenciaHistoria.Actualizar(codOcurrenciaHistoria, (decimal)codEstadoOcurrencia, fechaIni, fechaFin, numVinculacion);
        }

        /// <summary>
        /// Deletes by key. GestionarEliminar calls this only after its checks on the rows before
        /// and after have passed.
        /// </summary>
        private void Eliminar(decimal codOcurrenciaHistoria)
        {
            bdOcurrenciaHistoria.Eliminar(codOcurrenciaHistoria);
        }
        #endregion

        #region Liberación de Recursos
        /// <summary>
        /// With disposing true, the three helpers are released. The references are cleared in both
        /// cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                prcClasesGenerales.Dispose();
                bdOcurrenciaHistoria.Dispose();
                bdCargoDepOcurrencia.Dispose();
            }
            prcClasesGenerales = null;
            bdOcurrenciaHistoria = null;
            bdCargoDepOcurrencia = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Filtro Ocurrencia Manual

        /// <summary>
        /// Opens its own connection from Motor and returns the CODENTRADA and CODSALIDA pairs of
        /// alias list 'CONVACAREAS', renamed CODIGO and DESCRIPCION, in the table "TablaDatos". The
        /// using blocks close and dispose the connection and the command even when an error occurs.
        /// </summary>
        public DataTable CargarAreasEspecificas()
        {

            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand comando;

            using (IDbConnection connection = Motor.CrearConnection())
            {
                using (comando = Motor.CrearCommand(connection))
                {
                    comando.CommandText = @"SELECT CODENTRADA CODIGO, CODSALIDA DESCRIPCION FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONVACAREAS'";
                    connection.Open();
                    da = Motor.CrearDataAdapter(comando);
                    Motor.CargarDatos(ds, da, "TablaDatos");
                    comando.Dispose();
                    connection.Close();
                }
            }

            return ds.Tables["TablaDatos"];
        }


        public DataTable CargarCargoTipo()
        {
            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand comando;

            using (IDbConnection connection = Motor.CrearConnection())
            {
                using (comando = Motor.CrearCommand(connection))
                {
                    // The literal 1 is produced by Motor.Sql.Numero instead of being written into
                    // the SQL text directly. Rows come back sorted by CARGOTIPO.
                    comando.CommandText = $@"
                        SELECT CODCARGOTIPO,CARGOTIPO
                        FROM CARGOTIPO_TPP CT 
                        WHERE OPCIONES = {Motor.Sql.Numero("1")} ORDER BY CARGOTIPO";

                    connection.Open();
                    da = Motor.CrearDataAdapter(comando);
                    Motor.CargarDatos(ds, da, "TablaDatos");
                    comando.Dispose();
                    connection.Close();
                }
            }

            return ds.Tables["TablaDatos"];

        }

    
        /// <summary>
        /// Changes the state of one history row, found by vinculación and start date, through its
        /// own context and transaction, separate from the Motor transaction used by the other
        /// methods. The parameters hide the properties of the same names, so the working fields are
        /// left unchanged. When no row matches, the empty transaction is committed and nothing
        /// changes.
        /// </summary>
        public void ActualizarEstadoOcurrencia(decimal NumVinculacion, DateTime FechaIni, decimal CodEstadoOcurrencia)
        {
            using(BDContextoTrasladoOcurrencia contexto = new BDContextoTrasladoOcurrencia(Motor))
            {
                using(var dbTransaccion = contexto.Database.BeginTransaction())
                {
                    try
                    {
                        using(OcurrenciaHistoriaBD BD = new OcurrenciaHistoriaBD(Motor))
                        {
                            OcurrenciaHistoria_MEO Modelo = new OcurrenciaHistoria_MEO();
                            Modelo = BD.ObtenerModeloOcurrencia(NumVinculacion, FechaIni, contexto);
                            if(Modelo != null)
                            BD.ActualizarEstadoOcurrencia(Modelo, CodEstadoOcurrencia, contexto);
                            dbTransaccion.Commit();
                            dbTransaccion.Dispose();
                        }
                    }
                    catch(Exception)
                    {
                        // Rolls back only while the context still holds a transaction, then
                        // rethrows the original exception.
                        if((dbTransaccion != null) && contexto.Database.CurrentTransaction != null)
                        {
                            dbTransaccion.Rollback();//ya que es un contexto independiente de la transacción del proceso un rollback en este contexto solo afectaria las modificaciones que se le hayan asociado
                            dbTransaccion.Dispose();
                        }
                        throw;
                    }
                }
            }

        }

        #endregion
    }
}
