/*
 * Data access for novedades of afiliado type 3 and their process steps, over one
 * PadreCotizanteContexto (an Entity Framework DbContext) plus raw SQL for two queries. Creating a
 * novedad inserts the Novedad_MFM row first, so its max-plus-one key exists, then copies that key
 * into the ProcesoNovedad_MFM row it inserts next. The TransaccionSiguientePaso methods and
 * Cancelar advance or close a novedad: they update its data and state, reassign its user by role
 * and workload, close the current process row and may add the next one. Each helper calls
 * SaveChanges itself, so those methods open a context transaction to commit all the steps
 * together. Other methods read lookups (city zone, UPC ranges, payroll values, motives) and record
 * monthly payments and periodic payroll entries.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Comun;
using System.Data.Entity;
using EvbeLio.PE.Modelo;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using MensualidadPago_M = FendaNo.Modelo.FM.MensualidadPago_M;
using MensualidadPago_MFM = FendaNo.Modelo.FM.MensualidadPago_MFM;
using NovPeriodica_MCL = EvbeLio.CL.Modelo.NovPeriodica_MCL;
using NovedadPadreCotizante_MFM = FendaNo.Modelo.FM.NovedadPadreCotizante_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ZonaCiudad_MH = FendaNo.Modelo.FM.ZonaCiudad_MH;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using UsuarioAsignado = FendaNo.Modelo.FM.UsuarioAsignado;


namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Owns one context for its whole lifetime, so disposing an instance also disposes the context
    /// every method below uses.
    /// </summary>
    public class PadreCotizanteBD : BaseBD
    {
        /// <summary>
        /// Shared by every method. A transaction begun on its Database also covers the SaveChanges
        /// calls that helpers make while it is open.
        /// </summary>
        private PadreCotizanteContexto _contexto;

        public PadreCotizanteBD(Motor MotorBD) :
           base(MotorBD)
        {
            // Built from the same Motor the base class keeps; Motor is later used for SQL
            // formatting and for the current user name.
            _contexto = new PadreCotizanteContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed only on explicit disposal, but the field is cleared on
                // both paths, so any later call fails on a null reference.
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Joins zones to cities on CODZONACIUDAD and returns the zone of the given city, or null
        /// when the city is unknown or no zone matches.
        /// </summary>
        public ZonaCiudad_MH ObtenerZonaCiudad(decimal codCiudad)
        {
            return _contexto.ZonaCiudad_MH.Join(
                _contexto.Ciudad_MH,
                zc => zc.CODZONACIUDAD,
                c => c.CODZONACIUDAD,
                (zc, c) => new { zc, c })
                .Where(c => c.c.CODCIUDAD == codCiudad)
                .Select(c => c.zc)
                .FirstOrDefault();
        }

        /// <summary>
        /// Both age bounds are inclusive and only ranges with ACTIVO "S" count. For example, age 5
        /// matches a range 0–5 and also a range 5–14, and with no ordering FirstOrDefault takes
        /// whichever row the database returns first.
        /// </summary>
        public decimal ObtenerValorUPC(decimal edad, decimal codZonaCiudad)
        {
            var upc     = _contexto.RangoUPC_MH.
                                FirstOrDefault(x => x.EDADDESDE <= edad && x.EDADHASTA >= edad &&
                                                            x.CODZONACIUDAD==codZonaCiudad && x.ACTIVO=="S");

            // No range for this age and zone gives a value of 0, not an error.
            if (upc==null) return 0;

            return upc?.VALORUPC ?? 0;
        }
        
        /// <summary>
        /// Reads liquidation lines with concept "DISPO" and ESTADO "H" across every vinculación of
        /// the employee, sums them per payroll date and returns the sum for the latest date. For
        /// example, lines of 100 and 50 on one date and 120 on a later date return 120.
        /// </summary>
        public decimal ObtenerValorDISPO(decimal codEmpleado)
        {
            var liquidaciones   = _contexto.Liquidacion_MCL.Join(
                                    _contexto.Vinculacion_MPP,
                                    l => l.NUMVINCULACION,
                                    v => v.NUMVINCULACION,
                                    (l, v) => new { l, v })
                                .Where(x => x.v.CODEMPLEADO == codEmpleado &&
                                            x.l.CODCONCEPTO == "DISPO" &&
                                            x.l.ESTADO == "H")
                                .Select(x => new 
                                {
                                    Liquidacion     = x.l
                                })
                                .ToList();

            // ToList never yields null, so only the empty case matters. Returning here leaves the
            // list non-empty below, so LastOrDefault always finds a group.
            if (liquidaciones == null || liquidaciones.Count==0) return 0;

            //Valida si no hay mas de una liquidacion por nomina
            var resultado   = liquidaciones.GroupBy(x => x.Liquidacion.FECHANOMINA)
                                .Select(x=> new
                                {
                                    FechaNomina     = x.Key,
                                    Valor           = x.Sum(y=> y.Liquidacion.VALOR)
                                })
                                .OrderBy(x=> x.FechaNomina)
                                .ToList();

            return resultado.LastOrDefault().Valor;
        }

        /// <summary>
        /// Lists every novedad that refers to the cotizante's document and has afiliado type 3 as
        /// its current or new type, with only its latest process row. Newest step dates come first,
        /// and the optional type filter narrows the list further.
        /// </summary>
        public List<ProcesoNovedad> CargarProcesoNovedadFiltro(decimal codTipoDocumento, string numeroDocumento, decimal? codTipoNovedad)
        {
            // The MAX(PN2.CODPROCESONOVEDAD) subquery keeps one process row per novedad: the one
            // with the highest key. State 106, the state Cancelar sets, is excluded. The document
            // number goes through Motor.Sql.Cadena before it is placed in the text.
            string consulta = $@"
            SELECT DISTINCT
            N.CODNOVEDAD
            , TN.TIPONOVEDAD
            , PS.PROCESOPASO
            , EN.ESTADONOVEDAD
            , N.FECHASOLICITUD           
            , PN.FECHA
            , N.NUMERODOCUMENTO
            ,PT.PARENTESCO
            ,NUEVONUMERODOCUMENTO
            ,CAMBIODOCUMENTO
            ,N.FECHARESPUESTA
            FROM NOVEDAD_TFM N
            INNER JOIN PROCESONOVEDAD_TFM PN ON PN.CODNOVEDAD = N.CODNOVEDAD
            INNER JOIN TIPONOVEDAD_TFM TN ON TN.CODTIPONOVEDAD = N.CODTIPONOVEDAD
            INNER JOIN PROCESOPASO_TFM PS ON PS.CODPROCESOPASO = PN.CODPROCESOPASO
            INNER JOIN ESTADONOVEDAD_TFM EN ON EN.CODESTADONOVEDAD = N.CODESTADONOVEDAD
            LEFT JOIN PARENTESCO_TFM PT ON PT.CODPARENTESCO = N.CODPARENTESCO
            WHERE N.CODTIPODOCUMENTOREF = {codTipoDocumento}
            AND N.NUMERODOCUMENTOREF = {Motor.Sql.Cadena(numeroDocumento)}
            AND PN.CODPROCESONOVEDAD = (SELECT MAX(PN2.CODPROCESONOVEDAD) FROM PROCESONOVEDAD_TFM PN2 WHERE PN2.CODNOVEDAD = N.CODNOVEDAD)
            AND EN.CODESTADONOVEDAD NOT IN (106)
            AND (N.CODTIPOAFILIADO = {Motor.Sql.Numero((3M).ToString())} OR N.NUEVOCODTIPOAFILIADO = {Motor.Sql.Numero((3M).ToString())})";

            // Appended before the ORDER BY below, because that clause has to stay last in the
            // statement.
            if (codTipoNovedad.HasValue)
                consulta += $@"
                AND TN.CODTIPONOVEDAD = {codTipoNovedad.Value}";

            consulta += @"
                        ORDER BY FECHA DESC";

            // SqlQuery maps result columns onto ProcesoNovedad properties by name, so renaming a
            // selected column changes the mapping.
            return _contexto.Database.SqlQuery<ProcesoNovedad>(consulta).ToList();
        }
        /// <summary>
        /// The decimal is turned into text for the comparison, so its scale matters: 1234M gives
        /// "1234" but 1234.0M gives "1234.0". The default 0 compares against "0".
        /// </summary>
        public bool EstaEnGALBEDEX(decimal codEmpleado = 0)
        {
            return _contexto.Afiliado_MFM.Any(x => x.NUMERODOCUMENTO == codEmpleado.ToString() && x.ACTIVO == 1.ToString());
        }
        /// <summary>
        /// Takes the first mapping row for the novedad type; when there is none it returns 0. If
        /// several rows exist, which one is returned is not ordered.
        /// </summary>
        public decimal SeleccionarCodProceso(decimal codTipoNovedad)
        {
            var procesoXTipoNovedad = _contexto.ProcesoXTipoNovedad_MFM.FirstOrDefault(x => x.CODTIPONOVEDAD == codTipoNovedad);
            return procesoXTipoNovedad?.CODPROCESO ?? 0;
        }
        /// <summary>
        /// Returns the steps linked to the process through PasoXProceso_MFM, without any ordering.
        /// </summary>
        public List<ProcesoPaso_MFM> SeleccionarProcesoPasos(decimal codProceso)
        {
            var consulta = from pp in _contexto.ProcesoPaso_MFM
                           join pxp in _contexto.PasoXProceso_MFM on
                           pp.CODPROCESOPASO equals pxp.CODPROCESOPASO
                           where pxp.CODPROCESO == codProceso
                           select pp;

            return consulta.ToList();
        }
        public List<ProcesoNovedad_MFM> SeleccionarProcesosNovedad(decimal codNovedad)
        {
            return _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToList();
        }
        public ProcesoNovedad_MFM SeleccionarProcesoNovedad(decimal codProcesoNovedad)
        {
            return _contexto.ProcesoNovedad_MFM.FirstOrDefault(x => x.CODPROCESONOVEDAD == codProcesoNovedad);
        }
        /// <summary>
        /// Order matters here. Insertar assigns and saves CODNOVEDAD, which is then copied into the
        /// process row before it is inserted. The two saves are separate, so unless the caller
        /// holds a transaction, a failing second insert leaves the novedad saved without a process
        /// row.
        /// </summary>
        public decimal CrearNovedad(Novedad_MFM novedad, ProcesoNovedad_MFM procesoNovedad)
        {

            Insertar(novedad);

            procesoNovedad.CODNOVEDAD = novedad.CODNOVEDAD;

            InsertarProcesoNovedad(procesoNovedad);

            return novedad.CODNOVEDAD;
        }
        /// <summary>
        /// Same steps as CrearNovedad; CrearNovedadCambioPadreCotizante calls it for the second
        /// novedad it creates.
        /// </summary>
        public decimal CrearNovedadPCCambioBeneficiario(Novedad_MFM novedad, ProcesoNovedad_MFM procesoNovedad)
        {

            Insertar(novedad);

            procesoNovedad.CODNOVEDAD = novedad.CODNOVEDAD;

            InsertarProcesoNovedad(procesoNovedad);

            return novedad.CODNOVEDAD;
        }
        /// <summary>
        /// Any CODNOVEDAD set by the caller is overwritten with the next consecutive, and the row
        /// is saved immediately.
        /// </summary>
        public void Insertar(Novedad_MFM novedad)
        {
            novedad.CODNOVEDAD = ObtenerConsecutivo();

            _contexto.Novedad_MFM.Add(novedad);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Replaces any key, date or user the caller set: the key is the next consecutive, the date
        /// is now and the user comes from the Motor certificate.
        /// </summary>
        public void InsertarProcesoNovedad(ProcesoNovedad_MFM procesoNovedad)
        {
            procesoNovedad.CODPROCESONOVEDAD = ObtenerConsecutivoProcesoNovedad();
            procesoNovedad.FECHA = DateTime.Now;
            procesoNovedad.USUARIO = Motor.Certificado.Usuario;


            _contexto.ProcesoNovedad_MFM.Add(procesoNovedad);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Returns the highest stored CODNOVEDAD plus one, or 1 on an empty table; for example, a
        /// maximum of 57 gives 58. Any() is checked first because Max over no rows cannot return a
        /// value.
        /// </summary>
        public decimal ObtenerConsecutivo()
        {
            decimal consecutivo = 0;
            if (_contexto.Novedad_MFM.Any())
                consecutivo = _contexto.Novedad_MFM.Max(x => x.CODNOVEDAD);

            return consecutivo + 1;
        }
        /// <summary>
        /// Same max-plus-one rule for CODPROCESONOVEDAD, giving 1 when the table is empty.
        /// </summary>
        public decimal ObtenerConsecutivoProcesoNovedad()
        {
            decimal consecutivo = 0;
            if (_contexto.ProcesoNovedad_MFM.Any())
                consecutivo = _contexto.ProcesoNovedad_MFM.Max(x => x.CODPROCESONOVEDAD);

            return consecutivo + 1;
        }
        /// <summary>
        /// Returns the MOTIVO text of the rejection motive with that code.
        /// </summary>
        public string ObtenerRechazo(decimal codMotivo)
        {
            var motivo = _contexto.MotivoRechazoNovedad_MFM.FirstOrDefault(x => x.CODMOTIVO == codMotivo);

            return motivo.MOTIVO;
        }
        /// <summary>
        /// Returns the MOTIVO text of the return motive with that code.
        /// </summary>
        public string ObtenerDevolucion(decimal codMotivo)
        {
            var motivo = _contexto.MotivoDevolucionNovedad_MFM.FirstOrDefault(x => x.CODMOTIVO == codMotivo);

            return motivo.MOTIVO;
        }
        public ProcesoNovedad_MFM SeleccionarProceso(decimal codProcesoNovedad)
        {
            return _contexto.ProcesoNovedad_MFM.FirstOrDefault(x => x.CODPROCESONOVEDAD == codProcesoNovedad);
        }
        public Novedad_MFM SeleccionarNovedad(decimal codNovedad)
        {
            return _contexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
        }
        public NovedadPadreCotizante_MFM SeleccionarNovedadPadreCotizante(decimal codNovedad)
        {
            return _contexto.NovedadPadreCotizante_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
        }
        /// <summary>
        /// Checks for a detail row before TransaccionSiguientePaso decides whether to update it or
        /// insert it.
        /// </summary>
        public bool ExisteNovedadPadreCotizante(decimal codNovedad)
        {
            return _contexto.NovedadPadreCotizante_MFM.Any(x => x.CODNOVEDAD == codNovedad);
        }
        /// <summary>
        /// Matches novedades in state 102 with afiliado type 3 and the given type whose reference
        /// document equals the employee code.
        /// </summary>
        public bool ExisteNovedadPadreCotizanteVacia(decimal codEmpleado, decimal codTipoNovedad)
        {
            // Same text comparison of the employee code as EstaEnGALBEDEX.
            return _contexto.Novedad_MFM.Any(x => x.NUMERODOCUMENTOREF == codEmpleado.ToString() &&
                                                  x.CODTIPOAFILIADO == 3M &&
                                                  x.CODESTADONOVEDAD == 102M && x.CODTIPONOVEDAD == codTipoNovedad);
        }
        /// <summary>
        /// Looks up the action configured for a step together with a novedad state and a step
        /// state; returns null when no row matches.
        /// </summary>
        public ProcesoAccion_MFM SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoNovedad, decimal codEstadoPaso)
        {
            return _contexto.ProcesoAccion_MFM.FirstOrDefault(x => x.CODPROCESOPASO == codProcesoPaso
                                                                     && x.CODESTADONOVEDAD == codEstadoNovedad
                                                                     && x.CODESTADOPASO == codEstadoPaso);
        }
        /// <summary>
        /// Steps run in this order: copy the novedad data, update or insert its padre cotizante
        /// detail, optionally change the state, close the current process row with codEstadoPaso,
        /// then optionally add the next process row. Leaving the using block without Commit, as an
        /// exception does, disposes the transaction and rolls back every save made inside it.
        /// </summary>
        public void TransaccionSiguientePaso(decimal fase,decimal codProcesoNovedad, decimal codEstadoPaso,
                                            ProcesoNovedad_MFM procesoNovedadNuevo, Novedad_MFM novedad,
                                            NovedadPadreCotizante_MFM novedadPadreCotizante, decimal? codEstadoNovedad)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                ActualizarNovedad(novedad, fase);
                // novedadPadreCotizante must not be null; its CODNOVEDAD is the key used to look
                // up the detail row.
                var existeNovCot    = ExisteNovedadPadreCotizante(novedadPadreCotizante.CODNOVEDAD);

                if (existeNovCot)
                {
                    ActualizarPadreCotizante(novedadPadreCotizante);
                }
                else
                {
                    RegistrarPadreCotizante(novedadPadreCotizante);
                }

                // Runs after ActualizarNovedad, so the user assigned there was chosen from the
                // state the novedad had before this change.
                if (codEstadoNovedad != null)
                    ActualizarEstadoNovedad(novedad.CODNOVEDAD, codEstadoNovedad.Value);

                ActualizarEstadoProcesoNovedad(codProcesoNovedad, codEstadoPaso);

                if (procesoNovedadNuevo != null)
                    InsertarProcesoNovedad(procesoNovedadNuevo);

                transaccion.Commit();
            }
        }
        /// <summary>
        /// Changes no novedad data. The user is reassigned only when a new state is given, because
        /// that happens inside the three-argument ActualizarEstadoNovedad.
        /// </summary>
        public void TransaccionSiguientePaso(decimal fase, decimal codNovedad, decimal codProcesoNovedad, decimal codEstadoPaso,
                                            ProcesoNovedad_MFM procesoNovedadNuevo, decimal? codEstadoNovedad)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                if (codEstadoNovedad != null)
                    ActualizarEstadoNovedad(fase, codNovedad, codEstadoNovedad.Value);

                ActualizarEstadoProcesoNovedad(codProcesoNovedad, codEstadoPaso);

                if (procesoNovedadNuevo != null)
                    InsertarProcesoNovedad(procesoNovedadNuevo);

                transaccion.Commit();
            }
        }
        /// <summary>
        /// Loads the tracked row and copies the listed fields from the detached model. The state,
        /// type, entity and solicitante are not copied from modelo, so the stored values drive the
        /// date, user and priority rules below.
        /// </summary>
        public void ActualizarNovedad(Novedad_MFM modelo, decimal fase)
        {
            var novedad = SeleccionarNovedad(modelo.CODNOVEDAD);

            novedad.CODPARENTESCO = modelo.CODPARENTESCO;
            novedad.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
            novedad.CAMBIODOCUMENTO = modelo.CAMBIODOCUMENTO;
            novedad.NUMERODOCUMENTO = modelo.NUMERODOCUMENTO;
            novedad.FECHANACIMIENTO = modelo.FECHANACIMIENTO;
            novedad.CODCIUDADNACIMIENTO = modelo.CODCIUDADNACIMIENTO;
            novedad.NOMBRE1 = modelo.NOMBRE1;
            novedad.NOMBRE2 = modelo.NOMBRE2;
            novedad.APELLIDO1 = modelo.APELLIDO1;
            novedad.APELLIDO2 = modelo.APELLIDO2;
            novedad.CODSEXO = modelo.CODSEXO;
            novedad.GRUPOSANGUINEO = modelo.GRUPOSANGUINEO;
            novedad.CODESTADOCIVIL = modelo.CODESTADOCIVIL;
            novedad.CELULAR = modelo.CELULAR;
            novedad.TELEFONO = modelo.TELEFONO;
            novedad.EMAIL = modelo.EMAIL;
            novedad.CODTIPODISCAPACIDAD = modelo.CODTIPODISCAPACIDAD;
            novedad.CODGRADODISCAPACIDAD = modelo.CODGRADODISCAPACIDAD;
            novedad.FECHAEFECTIVARETIRO = modelo.FECHAEFECTIVARETIRO;
            novedad.CODMOTIVORETIROBENEFICIARIO = modelo.CODMOTIVORETIROBENEFICIARIO;
            novedad.CODCIUDADRESIDENCIA = modelo.CODCIUDADRESIDENCIA;
            novedad.DIRECCION = modelo.DIRECCION;
            novedad.FALLOJUDICIAL = modelo.FALLOJUDICIAL;
            novedad.CODTIPOFALLO = modelo.CODTIPOFALLO;
            novedad.NUMEROFALLO = modelo.NUMEROFALLO;
            novedad.FECHAFALLO = modelo.FECHAFALLO;
            novedad.FECHAINICIAL = modelo.FECHAINICIAL;
            novedad.FECHAFINAL = modelo.FECHAFINAL;
            novedad.CODTERCERO = modelo.CODTERCERO;
            novedad.NUEVONUMERODOCUMENTO = modelo.NUEVONUMERODOCUMENTO;
            novedad.NUEVOCODTIPODOCUMENTO = modelo.NUEVOCODTIPODOCUMENTO;
            novedad.NUEVOCODTIPOAFILIADO = modelo.NUEVOCODTIPOAFILIADO;
            novedad.CODTIPOAFILIADO = modelo.CODTIPOAFILIADO;

            // Tests the stored state: a novedad still in state 102 gets its request date reset to
            // now each time it is edited.
            if(novedad.CODESTADONOVEDAD == 102M)
                novedad.FECHASOLICITUD = DateTime.Now;

            novedad.USUARIOASIGNADO = BuscarUsuarioAsignar(fase, novedad.CODESTADONOVEDAD, novedad.USUARIOASIGNADO, novedad.CODTIPONOVEDAD);
            novedad.FECHAAFILIACION = modelo.FECHAAFILIACION;

            // Priority 1 with FALLOJUDICIAL "S", 2 when the state is 107 and there is no fallo,
            // and 5 otherwise. For example, "S" in state 107 gives 1, "N" in state 107 gives 2 and
            // "N" in state 101 gives 5.
            novedad.ORDENPRIORIDAD = (novedad.FALLOJUDICIAL == "S" ? 1 : 5);

            if(novedad.CODESTADONOVEDAD == 107 && novedad.FALLOJUDICIAL != "S")
                novedad.ORDENPRIORIDAD = 2;

            // For type 107 in phase 1 outside states 107 and 108, a second novedad is built for
            // the new cotizante. CrearNovedadCambioPadreCotizante saves it through its own
            // inserts.
            if (novedad.CODTIPONOVEDAD == 107 && fase == 1 && (novedad.CODESTADONOVEDAD != 107 && novedad.CODESTADONOVEDAD != 108))//CAMBIO DE BENEFICIARIO
            {
                CrearNovedadCambioPadreCotizante(novedad, _contexto);
            }
            else if (novedad.CODTIPONOVEDAD == 107 && fase == 1 && (novedad.CODESTADONOVEDAD == 107 || novedad.CODESTADONOVEDAD != 108))
            {
                Novedad_MFM novedadCambioBene = null;
                // Finds the latest linked type-107 novedad not in state 106 and moves it to state
                // 197. The new document type falls back to 1 when it is null.
                novedadCambioBene = SeleccionarNovedadCambioPadreCot(novedad.NUEVONUMERODOCUMENTO, novedad.NUEVOCODTIPODOCUMENTO ?? 1, novedad.NUMERODOCUMENTO, novedad.CODTIPODOCUMENTO);

                novedadCambioBene.CODESTADONOVEDAD = 197;
                _contexto.SaveChanges();
            }
            // Saves the copied fields, priority and user for every path, including the one that
            // already saved above.
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Updates only the UPC value and the five consent flags of an existing detail row.
        /// </summary>
        public void ActualizarPadreCotizante(NovedadPadreCotizante_MFM modelo)
        {
            var cotizante = SeleccionarNovedadPadreCotizante(modelo.CODNOVEDAD);

            cotizante.VALORUPC = modelo.VALORUPC;
            cotizante.AUTORIZAVALORUPC = modelo.AUTORIZAVALORUPC;
            cotizante.AUTORIZADESCUENTONOMINA = modelo.AUTORIZADESCUENTONOMINA;
            cotizante.AUTORIZAPAGODIRECTO = modelo.AUTORIZAPAGODIRECTO;
            cotizante.AUTORIZANOTIFICACION = modelo.AUTORIZANOTIFICACION;
            cotizante.DECLAROINFORMACION = modelo.DECLAROINFORMACION;

            _contexto.SaveChanges();
        }
        /// <summary>
        /// Creates the detail row with the same six values plus CODNOVEDAD; all other columns keep
        /// their defaults.
        /// </summary>
        public void RegistrarPadreCotizante(NovedadPadreCotizante_MFM modelo)
        {
            var cotizante = new NovedadPadreCotizante_MFM()
            {
                CODNOVEDAD              = modelo.CODNOVEDAD,
                VALORUPC                = modelo.VALORUPC,
                AUTORIZAVALORUPC        = modelo.AUTORIZAVALORUPC,
                AUTORIZADESCUENTONOMINA = modelo.AUTORIZADESCUENTONOMINA,
                AUTORIZAPAGODIRECTO     = modelo.AUTORIZAPAGODIRECTO,
                AUTORIZANOTIFICACION    = modelo.AUTORIZANOTIFICACION,
                DECLAROINFORMACION      = modelo.DECLAROINFORMACION
            };

            _contexto.NovedadPadreCotizante_MFM.Add(cotizante);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Keeps the current user when one is set, the state is 107, 108 or 110, and that user is
        /// still active (INACTIVO "N"). Otherwise it picks, among active users of the role for this
        /// phase, the one with the fewest novedades in codEstadoNovedad. It returns "" when the
        /// role has no active user.
        /// </summary>
        public string BuscarUsuarioAsignar(decimal fase, decimal codEstadoNovedad, string usuarioActual = "", decimal codTipoNoveadad = 0)
        {
            string rol = "";
            if (!string.IsNullOrWhiteSpace(usuarioActual) &&
                (codEstadoNovedad == 107 || codEstadoNovedad == 108 || codEstadoNovedad == 110))
            {
                if (_contexto.Usuario_MFM.Any(x => x.INACTIVO == "N" && x.USUARIO == usuarioActual))
                    return usuarioActual;
            }
            
            //PERSONAS QUE PUEDE VER LAS NOVEDADES EN ESE MOMENTO
            if (codTipoNoveadad != 104)
            {
                if (fase == 1)
                    rol = "PadreCotizanteAfiliaciones";
                if (fase == 2)
                    rol = "PadreCotizanteIngresos";
            }
            else
            {
                if(fase == 1)
                    rol = "PadreCotizanteIngresos";
                if (fase == 2)
                    rol = "PadreCotizanteAfiliaciones";
            }
                

            // The LEFT JOIN with the CASE counts users with no novedades as 0, so they stay
            // candidates. For example, A with 3 novedades in the state and B with 0 gives B. The
            // role text is placed directly into the SQL.
            string consulta = $@"
            SELECT T.USUARIO FROM (
                 SELECT RU.USUARIO, SUM(CASE WHEN NV.CODNOVEDAD IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                 FROM (
                  SELECT DISTINCT RU.USUARIO 
                  FROM ROLUSUARIO_TFM RU  
                  WHERE RU.ROL ='{rol}'
                    AND RU.USUARIO IN (SELECT USUARIO FROM USUARIO_TFM WHERE INACTIVO = 'N')
                 ) RU
                 LEFT JOIN NOVEDAD_TFM NV
                  ON NV.USUARIOASIGNADO = RU.USUARIO
                  AND NV.CODESTADONOVEDAD = {codEstadoNovedad}
                 GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // The query orders by count ascending, so the first row is the least loaded user; ties
            // come back in no defined order.
            var usuario = _contexto.Database.SqlQuery<UsuarioAsignado>(consulta).FirstOrDefault();

            return usuario != null? usuario.USUARIO.ToString():"";
        }
        /// <summary>
        /// Sets the new state and stamps FECHAESTADO. The request date is refreshed only when the
        /// new state is not 106 and the stored request date falls after the start of yesterday.
        /// </summary>
        public void ActualizarEstadoNovedad(decimal codNovedad, decimal codEstadoNovedad)
        {
            var novedad = SeleccionarNovedad(codNovedad);

            //VALIDA FECHA SOLICITUD
            //SI EN EL PROCESO PASA A OTRO FLUJO LA FECHA DE SOLICITUD QUEDA IGUAL SI LOS PROCESOS SON RÁPIDOS
            if (novedad.FECHASOLICITUD.AddDays(1) > DateTime.Today 
                && codEstadoNovedad != 106)
                novedad.FECHASOLICITUD = DateTime.Now;           
            

            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;

            _contexto.SaveChanges();
        }
        /// <summary>
        /// Chooses the user from the novedad's state before the change, then stores the new state.
        /// It does not touch the request date.
        /// </summary>
        public void ActualizarEstadoNovedad(decimal fase, decimal codNovedad, decimal codEstadoNovedad)
        {
            var novedad = SeleccionarNovedad(codNovedad);
            novedad.USUARIOASIGNADO = BuscarUsuarioAsignar(fase, novedad.CODESTADONOVEDAD, novedad.USUARIOASIGNADO, novedad.CODTIPONOVEDAD);
            novedad.CODESTADONOVEDAD = codEstadoNovedad;
            novedad.FECHAESTADO = DateTime.Now;


            _contexto.SaveChanges();
        }
        /// <summary>
        /// Closes a process row by setting its step state and stamping the modification date and
        /// the certificate user.
        /// </summary>
        public void ActualizarEstadoProcesoNovedad(decimal codProcesoNovedad, decimal codEstadoPaso)
        {
            var procesoNovedad = SeleccionarProcesoNovedad(codProcesoNovedad);

            procesoNovedad.CODESTADOPASO = codEstadoPaso;
            procesoNovedad.FECHAMODIFICACION = DateTime.Now;
            procesoNovedad.USUARIOMODIFICACION = Motor.Certificado.Usuario;

            _contexto.SaveChanges();
        }
        /// <summary>
        /// Moves the novedad to state 106 and sets the newest process row (highest key) to step
        /// state 25, both in one transaction. The two-argument ActualizarEstadoNovedad skips the
        /// request-date refresh for 106, so cancelling keeps the date.
        /// </summary>
        public void Cancelar(decimal codNovedad)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                ActualizarEstadoNovedad(codNovedad, 106);
                var procesoNovedad = _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad)
                                .OrderByDescending(x => x.CODPROCESONOVEDAD)
                                .FirstOrDefault();

                if(procesoNovedad != null)
                    ActualizarEstadoProcesoNovedad(procesoNovedad.CODPROCESONOVEDAD, 25);

                transaccion.Commit();
            }
        }
        /// <summary>
        /// Returns the employee's other novedades (codNovedad excluded) with the same relationship
        /// and type whose state is in the permitted list.
        /// </summary>
        public List<Novedad_MFM> SeleccionarNovedadXParentesco(decimal codNovedad, decimal codEmpleado, decimal codParentesco, decimal codTipoNovedad)
        {
            List<decimal> estadosNovedad = EstadosPermitidos();
            return _contexto.Novedad_MFM.Where((x) => x.CODEMPLEADO == codEmpleado
                                                && x.CODNOVEDAD != codNovedad
                                                && x.CODPARENTESCO == codParentesco
                                                && x.CODTIPONOVEDAD == codTipoNovedad
                                                && estadosNovedad.Contains(x.CODESTADONOVEDAD)).ToList();
        }
        /// <summary>
        /// Returns false at once when the novedad is in state 107. Otherwise it checks for any
        /// novedad of the employee with the same type and beneficiary document in a permitted
        /// state. codNovedad is not excluded, so the novedad itself counts when it matches.
        /// </summary>
        public bool SeleccionarNovedadXBeneficiario(decimal codNovedad, decimal codEmpleado, decimal tipoDocumento, string numeroDocumento)
        {
            
            List<decimal> estadosNovedad = EstadosPermitidos();
            var novedad = _contexto.Novedad_MFM.FirstOrDefault((x) => x.CODNOVEDAD == codNovedad);
            if (novedad.CODESTADONOVEDAD == 107)
                return false;

            return _contexto.Novedad_MFM.Any((x) => x.CODEMPLEADO == codEmpleado
                                                && x.CODTIPONOVEDAD == novedad.CODTIPONOVEDAD
                                                && x.CODTIPODOCUMENTO == tipoDocumento
                                                && x.NUMERODOCUMENTO == numeroDocumento
                                                && estadosNovedad.Contains(x.CODESTADONOVEDAD));
        }
        /// <summary>
        /// Builds a new list on each call; Contains over it becomes an IN list in the generated
        /// SQL.
        /// </summary>
        private List<decimal> EstadosPermitidos()
        {
            //RADICADA,ENVIADANOV,EDITADA,ANALISISNOV, DEVUELTANOV, PENDIENTEEMP,PENDIENTERADICADO
            List<decimal> estadosNovedad = new List<decimal>() { 101, 122, 103, 107, 108, 110, 111 };
            return estadosNovedad;
        }
        /// <summary>
        /// Self-join: each family member's CODAFILIADOREF points to the cotizante's CODAFILIADO. It
        /// returns the active ("1") members with the given relationship and afiliado type, 2 by
        /// default.
        /// </summary>
        public List<Afiliado_MFM> SeleccionarAfiliadoXParentesco(string numeroDocumentoRef, decimal codParentesco, decimal? codTipoAfiliado = 2M)
        {
            return _contexto.Afiliado_MFM.Join(
                _contexto.Afiliado_MFM,
                familiar => familiar.CODAFILIADOREF,
                cotizante => cotizante.CODAFILIADO,
                (familiar, cotizante) => new { familiar, cotizante })
                .Where(x => x.cotizante.NUMERODOCUMENTO == numeroDocumentoRef
                            && x.familiar.CODPARENTESCO == codParentesco
                            && x.familiar.ACTIVO == "1"
                            && (decimal)x.familiar.CODTIPOAFILIADO == codTipoAfiliado)
                .Select(x => x.familiar).ToList();
        }
        public ParentescoConfiguracion_MFM SeleccionarParentescoConfiguracion(decimal codParentesco)
        {
            return _contexto.ParentescoConfiguracion_MFM.FirstOrDefault(x => x.CODPARENTESCO == codParentesco);
        }
        /// <summary>
        /// Returns the CIUDADEXT column of the city, or "" when the city code is unknown.
        /// </summary>
        public string TraerPaisXCiudad(decimal codCiudad)
        {
            var ciudad =  _contexto.Ciudad_MPP.FirstOrDefault(x=> x.CODCIUDAD == codCiudad);
            return ciudad != null ? ciudad.CIUDADEXT : "";
        }
        /// <summary>
        /// Combines two sets, both limited to state 111 and a date not later than now. The first
        /// uses the novedad's own retirement date and skips type 101; the second uses FECHAEFECTIVA
        /// on the padre cotizante detail. Union removes duplicates, so a novedad found by both
        /// appears once.
        /// </summary>
        public List<Novedad_MFM> NovedadesConAfiliacionFechaEfectiva()
        {
            var novedades = _contexto.Novedad_MFM.Where(x => x.CODESTADONOVEDAD == 111 &&
                                                            x.CODTIPONOVEDAD != 101 &&
                                                            x.FECHAEFECTIVARETIRO <= DateTime.Now &&
                                                            x.FECHAEFECTIVARETIRO.HasValue == true);

            var novedadesPC = _contexto.NovedadPadreCotizante_MFM.Join(
                _contexto.Novedad_MFM,
                np => np.CODNOVEDAD,
                n => n.CODNOVEDAD,
                (np, n) => new { np, n })
                .Where(x => x.n.CODESTADONOVEDAD == 111 &&
                            x.np.FECHAEFECTIVA.HasValue == true &&
                            x.np.FECHAEFECTIVA.Value <= DateTime.Now)
                .Select(x => x.n);

            var listaNovedades = novedades.Union(novedadesPC);

            return listaNovedades.ToList();
        }
        /// <summary>
        /// Throws ApplicationException when no afiliado has that document type and number.
        /// </summary>
        public Afiliado_MFM TraerAfiliado(decimal codTipoDocumento, string numeroDocumento)
        {
            var afiliado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento &&
                                                                      x.NUMERODOCUMENTO == numeroDocumento);

            if (afiliado == null)
                throw new ApplicationException("La novedad no tiene afiliado asociado");

            return afiliado;
        }
        /// <summary>
        /// Refuses any existing afiliado with that document, active or not, by throwing
        /// ApplicationException. Otherwise it gives the new row the highest CODAFILIADO plus one (1
        /// on an empty table) and saves it.
        /// </summary>
        public void EditarAfiliadoFechaEfectiva(Afiliado_MFM afiliadoPadreCotizante)
        {
            var afiliado = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODTIPODOCUMENTO == afiliadoPadreCotizante.CODTIPODOCUMENTO &&
                                                                      x.NUMERODOCUMENTO == afiliadoPadreCotizante.NUMERODOCUMENTO);

            if (afiliado != null)
                throw new ApplicationException($"El beneficiario con tipo de documento {afiliadoPadreCotizante.CODTIPODOCUMENTO} y numero de documento {afiliadoPadreCotizante.NUMERODOCUMENTO} ya existe como afiliado");

            decimal consecutivo = 1;
            if (_contexto.Afiliado_MFM.Any())
                consecutivo = _contexto.Afiliado_MFM.Max(x => x.CODAFILIADO) + 1;

            afiliadoPadreCotizante.CODAFILIADO = consecutivo;

            _contexto.Afiliado_MFM.Add(afiliadoPadreCotizante);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// True only when an active afiliado with that document whose type is not 1 has a reference
        /// afiliado whose document differs from the employee code as text. It is false when there
        /// is no such beneficiary or no reference row.
        /// </summary>
        public bool verifAfiliadoEnOtroCotizante(decimal codEmpleado,string numeroDocAfiliado,decimal codTipoDoc)
        {
            var beneficiario = _contexto.Afiliado_MFM.FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocAfiliado
                                                                        && x.CODTIPODOCUMENTO == codTipoDoc
                                                                        && x.ACTIVO=="1"
                                                                        && x.CODTIPOAFILIADO != 1);
            if(beneficiario != null)
            {
                var padre  = _contexto.Afiliado_MFM.FirstOrDefault(x => x.CODAFILIADO == beneficiario.CODAFILIADOREF);
                if(padre != null && padre.NUMERODOCUMENTO != codEmpleado.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Looks up the output value for an alias and input pair; returns "" when the pair is not
        /// configured.
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {
            var alias = _contexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

            return alias != null ? alias.CODSALIDA : "";
        }
        /// <summary>
        /// Same sequence as TransaccionSiguientePaso, but with the phase fixed at 1 and no update
        /// of the padre cotizante detail.
        /// </summary>
        public void TransaccionSiguientePasoNovedades(decimal codProcesoNovedad, decimal codEstadoPaso,
                                                        ProcesoNovedad_MFM procesoNovedadNuevo,Novedad_MFM novedad,
                                                        decimal? codEstadoNovedad)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                ActualizarNovedad(novedad, 1);

                if(codEstadoNovedad != null)
                    ActualizarEstadoNovedad(novedad.CODNOVEDAD, codEstadoNovedad.Value);
                
                ActualizarEstadoProcesoNovedad(codProcesoNovedad, codEstadoPaso);

                if (procesoNovedadNuevo != null)
                    InsertarProcesoNovedad(procesoNovedadNuevo);

                transaccion.Commit();
            }
        }
        /// <summary>
        /// A blank APLICACLAUSULA on the motive is returned as "N".
        /// </summary>
        public string AplicaClausula(decimal codMotivo)
        {
            var motivo = _contexto.MotivoRetiroPC_MFM.FirstOrDefault(x => x.CODMOTIVORETIROPC == codMotivo);

            return string.IsNullOrWhiteSpace(motivo.APLICACLAUSULA) ? "N":motivo.APLICACLAUSULA;
        }
        /// <summary>
        /// Opens a new periodic "PADRESUPC" entry on the vinculación and, unless vigencia is set,
        /// closes the latest open one (FECHAFIN null) through the Fecha helpers. If today is day
        /// 1–5, the new entry starts on the 1st of this month; from day 6 on, it starts on the 1st
        /// of next month.
        /// </summary>
        public void CrearNovedadPeriodicaMensualidadPago(NovPeriodica_MCL novedad, RespuestaMensualidadPago respuesta, bool vigencia = false)
        {
            var novPeriodica = _contexto.NovPeriodica_MCL.Where(x=> x.NUMVINCULACION == novedad.NUMVINCULACION && x.CODCONCEPTO == "PADRESUPC" && x.FECHAFIN == null)
                                .OrderByDescending(x => x.SECUENCIANOVPERIODICA).FirstOrDefault();

            // The first day of the current month; it is the start date whenever no open entry is
            // being closed.
            DateTime fechaInicio = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            if (novPeriodica != null && !vigencia)
            {
                if(DateTime.Now.Day <= 5)
                {
                    novPeriodica.FECHAFIN = Fecha.UltimoDiaMesAnt(DateTime.Now);
                    novedad.FECHAINI = fechaInicio;
                }
                else
                {
                    novPeriodica.FECHAFIN = Fecha.UltimoDiaMes(DateTime.Now);
                    novedad.FECHAINI = fechaInicio.AddMonths(1);
                }

                
            }
            else
            {
                novedad.FECHAINI = fechaInicio;
            }

            // Sequence is the maximum for the vinculación plus one. With no rows it starts from 1,
            // so the result is 2; with a maximum of 4 the result is 5; if every existing sequence
            // is null the result is 1.
            var consecutivo = _contexto.NovPeriodica_MCL.Where(x => x.NUMVINCULACION == novedad.NUMVINCULACION);
            decimal consConsecutivo = 1;
            if (consecutivo.Any())
                consConsecutivo = consecutivo.Max(x => x.SECUENCIANOVPERIODICA) ?? 0;

            novedad.SECUENCIANOVPERIODICA = consConsecutivo + 1;

            _contexto.NovPeriodica_MCL.Add(novedad);

            // The new UPC value goes onto the novedad's detail row. The close, the insert and this
            // update are all saved by the single SaveChanges below.
            var novCot = _contexto.NovedadPadreCotizante_MFM.Where(x => x.CODNOVEDAD == respuesta.CodNovedad).FirstOrDefault();
            if (novCot != null)
                novCot.VALORUPC = respuesta.ValorNuevo;

            _contexto.SaveChanges();
        }
        /// <summary>
        /// Takes the lowest-key novedad with that document in state 104 whose type is 101, 105 or
        /// 106, and fills the payment header. The header includes the entity name, the next payment
        /// consecutive and the joined name.
        /// </summary>
        public MensualidadPago_M CargarInformacionMensualidadPago(string numDoc)
        {
            var modeloRetorno = new MensualidadPago_M();

            var novedad = _contexto.Novedad_MFM.Where(x=> x.NUMERODOCUMENTO == numDoc
                                                    && (x.CODESTADONOVEDAD == 104) && 
                                                        (x.CODTIPONOVEDAD == 101 || x.CODTIPONOVEDAD == 101 || x.CODTIPONOVEDAD == 101 
                                                        || x.CODTIPONOVEDAD == 106 || x.CODTIPONOVEDAD == 105))
                                    .OrderBy(x=> x.CODNOVEDAD).FirstOrDefault();

            var entidad = ObtenerInformacionEntidad(novedad.CODENTIDAD);


            modeloRetorno.CodNovedad = novedad.CODNOVEDAD;
            modeloRetorno.CodEntidad = novedad.CODENTIDAD;
            modeloRetorno.CodEmpleado = novedad.CODSOLICITANTE;
            modeloRetorno.Consecutivo = ObtenerConsecutivoMensualidad(numDoc);
            modeloRetorno.Entidad = entidad.ENTIDAD;
            modeloRetorno.CodTipoDocumentoPadreCot = novedad.CODTIPODOCUMENTO;
            modeloRetorno.NumeroDocumentoPadreCot = novedad.NUMERODOCUMENTO;
            // Joins four name parts with spaces, collapses each double space once and trims. For
            // example, "ANA", null, "RUIZ", "" becomes "ANA  RUIZ ", then "ANA RUIZ ", then "ANA
            // RUIZ".
            modeloRetorno.NombrePadreCotizante = (novedad.NOMBRE1 + " " + novedad.NOMBRE2 + " " + novedad.APELLIDO1 + " " + novedad.APELLIDO2).Replace("  ", " ").Trim();
            modeloRetorno.CodTipoDocumentoCot = (decimal)novedad.CODTIPODOCUMENTOREF;
            modeloRetorno.NumeroDocumentoCot = novedad.NUMERODOCUMENTOREF;

            return modeloRetorno;
        }
        /// <summary>
        /// Loads every payment for the document into memory and returns its highest CONSECUTIVO
        /// plus one, or 1 when there are none.
        /// </summary>
        public decimal ObtenerConsecutivoMensualidad(string numerodocumento)
        {
            decimal consecutivo = 0;

            var pagos =  _contexto.MensualidadPago_MFM.Where(x=> x.NUMERODOCUMENTOPADRECOT == numerodocumento).ToList();

            if (pagos.Any())
                consecutivo = pagos.Max(x => x.CONSECUTIVO);

            return consecutivo + 1;
        }
        public Entidad_MH ObtenerInformacionEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.Where(x=> x.CODENTIDAD == codEntidad).FirstOrDefault();
        }
        /// <summary>
        /// Adds the row exactly as given; no key or consecutive is assigned here.
        /// </summary>
        public void GuardarMensualidadPago(MensualidadPago_MFM mensualidad)
        {
            _contexto.MensualidadPago_MFM.Add(mensualidad);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Matches on novedad, consecutive, document and period, then updates only the paid value,
        /// date and coupon. Nothing happens when no row matches.
        /// </summary>
        public void EditarMensualidadPago(MensualidadPago_M modelo)
        {
            var mensualidad = _contexto.MensualidadPago_MFM.Where(x => x.CODNOVEDAD == modelo.CodNovedad
                                                                    && x.CONSECUTIVO == modelo.Consecutivo
                                                                    && x.NUMERODOCUMENTOPADRECOT == modelo.NumeroDocumentoPadreCot
                                                                    && x.PERIODOPAGO == modelo.PeriodoPago).FirstOrDefault();

            if(mensualidad != null)
            {
                mensualidad.VALORPAGADO = modelo.ValorPagado;
                mensualidad.FECHAPAGO = modelo.FechaPAgo;
                mensualidad.CODCUPONPAGO = modelo.CodCuponPago;

                _contexto.SaveChanges();
            }

        }
        /// <summary>
        /// Monthly payments registered for a parent cotizante's document, newest first, with the
        /// payment means, entity, state and the cotizante's name.
        /// </summary>
        public List<FiltroHistorialItem> ConsultaHistorialPadreCotizante(string numDoc)
        {
            // The inner joins drop payments that lack a payment means, an entity or a document
            // type. The state join is a left join, so Estado is null for a payment with no known
            // state.
            var lista = from m in _contexto.MensualidadPago_MFM
                        join n in _contexto.Novedad_MFM on m.CODNOVEDAD equals n.CODNOVEDAD
                        join mp in _contexto.MedioPago_MFM on m.CODMEDIOPAGO equals mp.CODMEDIOPAGO
                        join e in _contexto.Entidad_MH on m.CODENTIDAD equals e.CODENTIDAD
                        join td in _contexto.TipoDocumento_MPP on m.CODTIPODOCUMENTOPADRECOT equals td.CODTIPODOCUMENTO
                        join ep in _contexto.EstadoPago_MFM on m.CODESTADOPAGO equals ep.CODESTADOPAGO into estados
                        from ep in estados.DefaultIfEmpty()
                        where m.NUMERODOCUMENTOPADRECOT == numDoc
                        orderby m.CONSECUTIVO descending
                        select new FiltroHistorialItem
                        {
                            Consecutivo = m.CONSECUTIVO,
                            MedioPago = mp.MEDIOPAGO,
                            CodTipoDocCot = m.CODTIPODOCUMENTOCOT,
                            NumeroDocCot = m.NUMERODOCUMENTOCOT,
                            CodTipoDocPadreCot = m.CODTIPODOCUMENTOPADRECOT,
                            NumeroDocPadreCot = m.NUMERODOCUMENTOPADRECOT,
                            Nombre1PadreCot = n.NOMBRE1,
                            Nombre2PadreCot = n.NOMBRE2,
                            Apellido1PadreCot = n.APELLIDO1,
                            Apellido2PadreCot = n.APELLIDO2,
                            NombreCompletoPC = m.NOMBREPADRECOTIZANTE,
                            CodCuponPago = m.CODCUPONPAGO,
                            FechaPago = m.FECHAPAGO,
                            Valor = m.VALORPAGADO,
                            CodEntidad = m.CODENTIDAD,
                            Entidad = e.ENTIDAD,
                            PeriodoPago = m.PERIODOPAGO,
                            TipoDocPC = td.TIPODOCUMENTO,
                            TipoPago = mp.MEDIOPAGO,
                            CodNovedad = m.CODNOVEDAD,
                            CodEstado = m.CODESTADOPAGO,
                            Estado = ep.ESTADOPAGO
                        };

            return lista.ToList();
        }

        /// <summary>
        /// One registered monthly payment (document, request and period, with the payment means
        /// named tipoPago as the history shows it), or null when there is none.
        /// </summary>
        public MensualidadPago_M CargarInformacionPago(string numDoc, decimal codNovedad, string tipoPago, string periodoPago)
        {
            // tipoPago is compared with the payment means' name (MEDIOPAGO), not its code. If
            // several rows match, FirstOrDefault returns one with no defined order.
            var pago = (from m in _contexto.MensualidadPago_MFM
                        join mp in _contexto.MedioPago_MFM on m.CODMEDIOPAGO equals mp.CODMEDIOPAGO
                        join e in _contexto.Entidad_MH on m.CODENTIDAD equals e.CODENTIDAD
                        where m.NUMERODOCUMENTOPADRECOT == numDoc && m.CODNOVEDAD == codNovedad
                        && m.PERIODOPAGO == periodoPago && mp.MEDIOPAGO == tipoPago
                        select new { m, e.ENTIDAD }).FirstOrDefault();

            if (pago == null) return null;

            return new MensualidadPago_M
            {
                CodNovedad = pago.m.CODNOVEDAD,
                CodEmpleado = pago.m.CODEMPLEADO,
                CodEntidad = pago.m.CODENTIDAD,
                Entidad = pago.ENTIDAD,
                Consecutivo = pago.m.CONSECUTIVO,
                PeriodoPago = pago.m.PERIODOPAGO,
                CodMedioPago = pago.m.CODMEDIOPAGO,
                CodTipoDocumentoCot = pago.m.CODTIPODOCUMENTOCOT,
                NumeroDocumentoCot = pago.m.NUMERODOCUMENTOCOT,
                CodTipoDocumentoPadreCot = pago.m.CODTIPODOCUMENTOPADRECOT,
                NumeroDocumentoPadreCot = pago.m.NUMERODOCUMENTOPADRECOT,
                CodCuponPago = pago.m.CODCUPONPAGO,
                FechaPAgo = pago.m.FECHAPAGO,
                ValorPagado = pago.m.VALORPAGADO,
                NombrePadreCotizante = pago.m.NOMBREPADRECOTIZANTE,
                CodEstadoPago = pago.m.CODESTADOPAGO
            };
        }

        /// <summary>
        /// Returns 1 when a payment exists for that novedad and period and 0 otherwise; the result
        /// is a flag, not an amount.
        /// </summary>
        public decimal ConsultarMensualidadPago(decimal codNovedad, string periodoPago)
        {
            var consulta = _contexto.MensualidadPago_MFM.Where(x=> x.CODNOVEDAD == codNovedad && x.PERIODOPAGO == periodoPago).ToList();
            if (consulta.Count() > 0)
                return (decimal)1;
            else return 0;
        }
        /// <summary>
        /// Builds a second type-107 novedad in state 197 for the new cotizante and copies most
        /// fields of the original. CODEMPLEADO and NUMERODOCUMENTOREF come from
        /// NUEVONUMERODOCUMENTO, and CODTIPODOCUMENTOREF comes from NUEVOCODTIPODOCUMENTO, or 0
        /// when that is empty.
        /// </summary>
        public bool CrearNovedadCambioPadreCotizante(Novedad_MFM novedad, PadreCotizanteContexto padreCotContexto)
        {
            decimal documentoRef = 0;
            var novedadEmpleado = new Novedad_MFM();
            var novedadProceso = new ProcesoNovedad_MFM();

            if (novedad.NUEVOCODTIPODOCUMENTO.HasValue)
                documentoRef = (decimal)novedad.NUEVOCODTIPODOCUMENTO;

            novedadEmpleado.APELLIDO1 = novedad.APELLIDO1;
            novedadEmpleado.APELLIDO2 = novedad.APELLIDO2;
            novedadEmpleado.CAMBIODOCUMENTO = novedad.CAMBIODOCUMENTO;
            novedadEmpleado.CELULAR = novedad.CELULAR;
            novedadEmpleado.CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO;
            novedadEmpleado.CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA;
            // decimal.Parse throws when NUEVONUMERODOCUMENTO is null or not numeric, and no
            // novedad is created in that case.
            novedadEmpleado.CODEMPLEADO = decimal.Parse(novedad.NUEVONUMERODOCUMENTO);
            novedadEmpleado.CODENTIDAD = novedad.CODENTIDAD;
            novedadEmpleado.CODESTADOCIVIL = novedad.CODESTADOCIVIL;
            novedadEmpleado.CODESTADONOVEDAD = 197;
            novedadEmpleado.CODESTADOTRAMITE = novedad.CODESTADOTRAMITE;
            novedadEmpleado.CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD;
            novedadEmpleado.CODMOTIVO = novedad.CODMOTIVO;
            novedadEmpleado.CODMOTIVODEVOLUCION = novedad.CODMOTIVODEVOLUCION;
            novedadEmpleado.CODMOTIVORETIROBENEFICIARIO = novedad.CODMOTIVORETIROBENEFICIARIO;
            novedadEmpleado.CODPARENTESCO = novedad.CODPARENTESCO;
            novedadEmpleado.CODSEXO = novedad.CODSEXO;
            novedadEmpleado.CODSOLICITANTE = novedad.CODSOLICITANTE;
            novedadEmpleado.CODTERCERO = novedad.CODTERCERO;
            novedadEmpleado.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO;
            novedadEmpleado.CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD;
            novedadEmpleado.CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO;
            novedadEmpleado.CODTIPODOCUMENTOREF = documentoRef;
            novedadEmpleado.CODTIPOFALLO = novedad.CODTIPOFALLO;
            novedadEmpleado.CODTIPONOVEDAD = 107;
            novedadEmpleado.CODTIPOSOLICITANTE = novedad.CODTIPOSOLICITANTE;
            novedadEmpleado.DIRECCION = novedad.DIRECCION;
            novedadEmpleado.EMAIL = novedad.EMAIL;
            novedadEmpleado.NOMBRE1 = novedad.NOMBRE1;
            novedadEmpleado.NOMBRE2 = novedad.NOMBRE2;
            novedadEmpleado.NUMERODOCUMENTO = novedad.NUMERODOCUMENTO;
            novedadEmpleado.FECHASOLICITUD = novedad.FECHASOLICITUD;
            novedadEmpleado.NUEVOCODTIPOAFILIADO = novedad.NUEVOCODTIPOAFILIADO;
            novedadEmpleado.NUEVONUMERODOCUMENTO = novedad.NUEVONUMERODOCUMENTO;
            novedadEmpleado.NUMERODOCUMENTOREF = novedad.NUEVONUMERODOCUMENTO;
            novedadEmpleado.NUEVOCODTIPODOCUMENTO = novedad.NUEVOCODTIPODOCUMENTO;
            novedadEmpleado.ORDENPRIORIDAD = novedad.ORDENPRIORIDAD;
            novedadEmpleado.USUARIOASIGNADO = novedad.USUARIOASIGNADO;
            novedadEmpleado.SOLICITANTE = novedad.SOLICITANTE;
            novedadEmpleado.FECHANACIMIENTO = novedad.FECHANACIMIENTO;

            //estado y numero de procesopaso deben estar asi por defecto
            novedadProceso.CODESTADOPASO = 21; //PENDIENTE
            // This value is overwritten inside CrearNovedadPCCambioBeneficiario with the new
            // novedad's key, so the process row ends up attached to the new novedad.
            novedadProceso.CODNOVEDAD = novedad.CODNOVEDAD;
            novedadProceso.CODPROCESOPASO = 1;

            // The returned key comes from ObtenerConsecutivo (highest key plus one), and the
            // result here is true for any nonzero key.
            decimal codNovedad = CrearNovedadPCCambioBeneficiario(novedadEmpleado, novedadProceso);

            if (codNovedad == 0)
                return false;
            else
                return true;

        }
        /// <summary>
        /// Returns the newest type-107 novedad not in state 106 that links the beneficiary's
        /// document to the new cotizante's document; null when there is none.
        /// </summary>
        public Novedad_MFM SeleccionarNovedadCambioPadreCot(string numeroDocNuevoCot, decimal codTipoDocNuevoCot, string numeroDocBene, decimal codtipodocBene)
        {
            return _contexto.Novedad_MFM.Where(x => x.NUMERODOCUMENTO == numeroDocBene
                                                                && x.CODTIPODOCUMENTO == codtipodocBene
                                                                && x.NUMERODOCUMENTOREF == numeroDocNuevoCot
                                                                && x.CODTIPODOCUMENTOREF == codTipoDocNuevoCot
                                                                && x.CODTIPONOVEDAD == 107
                                                                && x.CODESTADONOVEDAD != 106)
                                                                .OrderByDescending(x => x.CODNOVEDAD).FirstOrDefault();

        }
    }
}
