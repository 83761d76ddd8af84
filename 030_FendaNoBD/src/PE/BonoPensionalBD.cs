/*
 * Reads and updates pension bond data for the PE module through Entity Framework Core contexts
 * supplied by a Motor, plus one raw SQL query against HUMANO.TAB_PPP_SALUD. Two methods,
 * CargarFiltroAsync and CargarSolicitudBono, build LINQ joins that turn codes into catalog, entity
 * and person names for display items. Other methods open their own short-lived contexts from a
 * connection string, materialize the results and dispose the context before returning. The
 * document-criterion methods work as a set: ExisteDocumentoCriterio checks for a row, then either
 * InsertarDocumentoCriterio adds it or ActualizarDocumentoCriterio changes its CUMPLE flag, and
 * both save at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using System.Threading.Tasks;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;



namespace FendaNo.BD.PE
{
    /// <summary>
    /// Clase para las operaciones de base de datos de la tabla de bonos
    /// </summary>

    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Shared PE context taken from the Motor at construction. Every save in this class goes
        /// through it, so its change tracker holds state across calls on the same instance.
        /// </summary>
        private readonly PEContexto _contexto;
        private readonly AHContexto _ahContexto;

        /// <summary>
        /// Both contexts are read from the Motor once, so this instance keeps the context objects
        /// the Motor held when it was built.
        /// </summary>
        public BonoPensionalBD(Motor motor) : base(motor) {
            _contexto = motor.PEContexto;
            _ahContexto = motor.AHContexto;
        }

        /// <summary>
        /// Returns display rows for the bond acts that match the filter, or an empty list when none
        /// match. usuarioCordinador switches the state test as the comment inside explains.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ProcesoBonoFiltroItem>> CargarFiltroAsync(BonoPensionalFiltroViewModel filtro, bool usuarioCordinador)
        {

            // When the filter asks for one of the two GALBEDEX states, that state is kept as a
            // second accepted value. Otherwise -1 is used, so the extra branch matches only rows
            // whose state is -1.
            decimal estadoProcesoGALBEDEX  = filtro.CODESTADOPROCESO == Entidades.ESTADO_BONO_PENDIENTE_RESPUESTA_GALBEDEX ||
                                          filtro.CODESTADOPROCESO == Entidades.ESTADO_BONO_RESPUESTA_GALBEDEX ? filtro.CODESTADOPROCESO: -1;
            // Inner joins drop any act whose claimant, employee, addressed entity, entity type,
            // flow or process catalog row is missing. The parent entity and the act state are left
            // joins, so those two may be absent. Both date bounds are inclusive. For a coordinator
            // the filter state is ignored and only ESTADO_BONO_RESPUESTA_GALBEDEX is matched, plus
            // the extra state from above.
            var model = await (from actobono in Motor.PEContexto.PEActoBono_MPE
                               join person in Motor.RHContexto.PersonaDatosPersonales_MRH on actobono.CODPERSONADEMANDANTE equals person.CODPERSONA
                               join acto in Motor.PEContexto.PEActo_MPE on actobono.CODACTO equals acto.CODACTO
                               join tipoDepCargo in Motor.PEContexto.Catalogo_MPE on actobono.CODDIRIGIDOAENTIDADTIPO equals tipoDepCargo.CODCATALOGO
                               join depCargo in Motor.PEContexto.Entidad_MPE on actobono.CODDIRIGIDOAENTIDAD equals depCargo.CODENTIDAD
                               join padre in Motor.PEContexto.Entidad_MPE on actobono.CODDIRIGIDOAENTIDADPADRE equals padre.CODENTIDAD into padr
                               from padre in padr.DefaultIfEmpty()
                               join person2 in Motor.RHContexto.PersonaDatosPersonales_MRH on actobono.CODPERSONAEMPLEADO equals person2.CODPERSONA
                               join actFlujo in Motor.PEContexto.ActoFlujo_MPE on acto.CODACTOFLUJO equals actFlujo.CODACTOFLUJO
                               join procActo in Motor.PEContexto.Catalogo_MPE on actFlujo.CODPROCESOACTO equals procActo.CODCATALOGO
                               join estAc in Motor.PEContexto.Catalogo_MPE on acto.CODESTADOACTO equals estAc.CODCATALOGO into estad
                               from estAc in estad.DefaultIfEmpty()
                               where actobono.CODTIPOENTIDADDEMANDANTE == 466 &&
                                     (actobono.FECHAINICIAL >= filtro.FECHADESDE && actobono.FECHAINICIAL <= filtro.FECHAHASTA) &&
                                     acto.CODPROCESOFLUJO == 194
                               && ((usuarioCordinador ? actobono.CODESTADOPROCESO == Entidades.ESTADO_BONO_RESPUESTA_GALBEDEX : actobono.CODESTADOPROCESO == filtro.CODESTADOPROCESO) || actobono.CODESTADOPROCESO == estadoProcesoGALBEDEX)

                               select new ProcesoBonoFiltroItem
                               {
                                   // CODPROCESOFLUJO is filled from the flow row's CODACTOFLUJO,
                                   // not from acto.CODPROCESOFLUJO, which the where clause fixes
                                   // at 194.
                                   CODACTO = actobono.CODACTO,
                                   CODDIRIGIDOAENTIDAD = actobono.CODDIRIGIDOAENTIDAD,
                                   CODDIRIGIDOAENTIDADPADRE = actobono.CODDIRIGIDOAENTIDADPADRE,
                                   CODPROCESOFLUJO = actFlujo.CODACTOFLUJO,
                                   CODPROCESOACTO = actFlujo.CODPROCESOACTO,
                                   FECHAINICIAL = actobono.FECHAINICIAL,
                                   NOMBREENTIDAD = depCargo.NOMBRE,
                                   NOMBREENTIDADPADRE = padre.NOMBRE != null ? padre.NOMBRE : "",
                                   NOMBREPERSONA = person.PRIMERNOMBRE + " " + person.SEGUNDONOMBRE + " " + person.PRIMERAPELLIDO + " " + person.SEGUNDOAPELLIDO,
                                   NOMBREPERSONAEMPLEADO = person2.PRIMERNOMBRE + " " + person2.SEGUNDONOMBRE + " " + person2.PRIMERAPELLIDO + " " + person2.SEGUNDOAPELLIDO,
                                   NOMBREPROCESOACTO = procActo.NOMBRE,
                                   NOMBREPROCESOFLUJO = actFlujo.NOMBRE,
                                   NOMBREESTADO = estAc.NOMBRE != null ? estAc.NOMBRE : "",
                                   NOMBRETIPOENTIDAD = tipoDepCargo.NOMBRE
                               }).ToListAsync();
            // The query runs in the database when ToListAsync is awaited, so the whole join and
            // its filters are evaluated server side.
            return model;
        }

        /// <summary>
        /// Loads the bond linked to one prestación and flattens it together with its catalog names.
        /// All five catalog joins are left joins, so a bond with missing catalog rows is still
        /// returned. The result is null when no bond has that CODPRESTACION; if several do,
        /// FirstOrDefaultAsync returns one of them with no ordering given.
        /// </summary>
        public async System.Threading.Tasks.Task<SolicitudBono_M> CargarSolicitudBono(decimal codPrestacion)
        {
            var solicitud = await (from bon in _contexto.PEBono_MPE
                                   join pres in _contexto.Prestacion_MPE on bon.CODPRESTACION equals pres.CODPRESTACION
                                   join tdoc in _contexto.Catalogo_MPE on bon.CODTIPOIDENTIFICACIONDEMANDANTE equals tdoc.CODCATALOGO into tdocs
                                   from tdoc in tdocs.DefaultIfEmpty()
                                   join tfon in _contexto.Catalogo_MPE on bon.CODTIPOFONDOAFP equals tfon.CODCATALOGO into tfons
                                   from tfon in tfons.DefaultIfEmpty()
                                   join ent in _contexto.Catalogo_MPE on bon.CODENTIDADEMPLEADORAPENSION equals ent.CODCATALOGO into ents
                                   from ent in ents.DefaultIfEmpty()
                                   join tvin in _contexto.Catalogo_MPE on bon.CODTIPOVINCULACION equals tvin.CODCATALOGO into tvins
                                   from tvin in tvins.DefaultIfEmpty()
                                   join cates in _contexto.Catalogo_MPE on bon.CODESTADO equals cates.CODCATALOGO into catss
                                   from cates in catss.DefaultIfEmpty()
                                   where bon.CODPRESTACION == codPrestacion
                                   select new SolicitudBono_M
                                   {

                                       //DATOS DEL SIGLO XXI
                                       CODBONO = bon.CODBONO,
                                       NOMBREESTADO = cates.NOMBRE,
                                       CODESTADO = bon.CODESTADO,
                                       CADENAESTADO = cates == null || bon.CODESTADO == null ? "" : cates.NOMBRE,
                                       CODPRESTACION = bon.CODPRESTACION,
                                       INGRESOCESANTIASPRIVADAS = bon.INGRESOCESANTIASPRIVADAS,
                                       INGRESOSPENSIONESPUBLICAS = bon.INGRESOSPENSIONESPUBLICAS,
                                       INGRESOSRETROACTIVOCESANTIAS = bon.INGRESOSRETROACTIVOCESANTIAS,
                                       ULTIMOSUELDODEVENGADO = bon.ULTIMOSUELDODEVENGADO,
                                       FECHAAFILIACIONREGIMENOFICIAL = bon.FECHAAFILIACIONREGIMENOFICIAL,
                                       CODTIPOFONDOAFP = bon.CODTIPOFONDOAFP,
                                       NOMBREFONDOPENSION = tfon == null || bon.CODTIPOFONDOAFP == null ? "" : tfon.NOMBRE,
                                       RETENCIONFUENTE = bon.RETENCIONFUENTE,
                                       PAGOFOMAG = bon.PAGOFOMAG,
                                       NUMEROREFERENCIA = bon.NUMEROREFERENCIA,
                                       FECHAPAGOFOMAG = bon.FECHAPAGOFOMAG,
                                       CODENTIDADEMPLEADORAPENSION = bon.CODENTIDADEMPLEADORAPENSION,
                                       CADENAEMPLEADORA = ent == null || bon.CODENTIDADEMPLEADORAPENSION == null ? "" : ent.NOMBRE,
                                       SANCIONMORA = bon.SANCIONMORA,
                                       DEDUCCION = bon.DEDUCCION,
                                       CODTIPOVINCULACION = bon.CODTIPOVINCULACION,
                                       CADENATIPOVINCULACION = tvin == null || bon.CODTIPOVINCULACION == null ? "" : tvin.NOMBRE,
                                       SUELDOLIQUIDACIONPENSION = bon.SUELDOLIQUIDACIONPENSION,

                                       //CALCULO DEL BONO PENSIONAL
                                       TOTALICETPRIVADOINTERES = bon.TOTALICETPRIVADOINTERES,
                                       PORCENTAJEALMOMENTODELIQUIDACIONPENSION = bon.PORCENTAJEALMOMENTODELIQUIDACIONPENSION,
                                       TOTALBONOCESANTIAS = bon.TOTALBONOCESANTIAS,
                                       TOTALINTERESESCESANTIAS = bon.TOTALINTERESESCESANTIAS,
                                       TOTALRETROCESANTIAS = bon.TOTALRETROCESANTIAS,
                                       VALORTOTALADESEMBOLSAR = bon.VALORTOTALADESEMBOLSAR,
                                       FECHACONSULTA = bon.FECHACONSULTA,
                                       CODTIPODOCUMENTODEMANDANTE = bon.CODTIPOIDENTIFICACIONDEMANDANTE,
                                       NUMERODOCUMENTODEMANDANTE = bon.NUMEROIDENTIFICACIONDEMANDANTE,

                                       FECHAELABORACIONSOLICITUD = bon.FECHAELABORACIONSOLICITUD,
                                       VALORPENSIONCONBONO = bon.VALORPENSIONCONBONO,
                                       FECHAELABORACIONBONO = bon.FECHAELABORACIONBONO,
                                       FORMAPAGOFOMAG = bon.FORMAPAGOFOMAG,
                                       FECHADESEMBOLSOFTAC = bon.FECHADESEMBOLSOFTAC
                                   }).FirstOrDefaultAsync();
            return solicitud;
        }

        /// <summary>
        /// Only a row whose ESTADO is "A" is returned, so inactive calculations are ignored. The
        /// result is null when no active row exists for the prestación.
        /// </summary>
        public CalculoPrestacionBono_MPE SeleccionarCalculoBono(decimal codPrestacion)
        {
            return _contexto.CalculoPrestacionBono_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.ESTADO == "A");
        }

        /// <summary>
        /// Uses its own context opened on the given connection string, not the shared one, and
        /// disposes it when the method ends. The inner join drops detail rows that have no matching
        /// flow row.
        /// </summary>
        public List<BonoActoDet_M> SeleccionarBononActoDetLista(decimal codActo, String cadenaConexion)
        {

            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                var lista = (from pad in contexto.BonoActoDet_MPE
                             join paf in contexto.BonoActoFlujo_MPE
                                   on pad.CODBONOACTOFLUJO equals paf.CODBONOACTOFLUJO

                             where pad.CODBONOACTO == codActo

                             select new BonoActoDet_M
                             {
                                 // Each item carries the tracked detail and flow entities, and the
                                 // Estado text is then derived from both.
                                 BonoActoDet = pad,
                                 BonoActoFlujo = paf
                             }).ToList();

                // ToList already ran the query, so the loop works on objects in memory and the
                // list stays usable after the context is disposed.
                foreach (BonoActoDet_M bonoActDet in lista)
                {
                    // The order of the checks matters. A detail in state "A" whose flow has
                    // PASOFOMAG "S" gets the GALBEDEX text even when PASOFIRMA is also "S", and
                    // only reaches the signing text when PASOFOMAG is not "S". A state "I" whose
                    // PASOFOMAG is neither "N" nor "S", or any state other than I, D or A, ends
                    // with an empty string.
                    bonoActDet.Estado =
                        (bonoActDet.BonoActoDet.ESTADO == "I" && bonoActDet.BonoActoFlujo.PASOFOMAG == "N") ? "Iniciado" :
                        (bonoActDet.BonoActoDet.ESTADO == "I" && bonoActDet.BonoActoFlujo.PASOFOMAG == "S") ? "Esperando respuesta del GALBEDEX" :
                        (bonoActDet.BonoActoDet.ESTADO == "D") ? "Devuelto" :
                        (bonoActDet.BonoActoDet.ESTADO == "A" && bonoActDet.BonoActoFlujo.PASOFOMAG == "S") ? "Aceptado por GALBEDEX" :
                        (bonoActDet.BonoActoDet.ESTADO == "A" && bonoActDet.BonoActoFlujo.PASOFIRMA == "S") ? "En proceso de firmas" :
                        (bonoActDet.BonoActoDet.ESTADO == "A") ? "Aceptado" :
                        "";
                }

                // Returning inside the using block still disposes the context, after the list has
                // been fully built.
                return lista;
            }

        }

        /// <summary>
        /// Returns the date the employee joined the pension fund for one entity, employee and
        /// employment number. It returns null when no row matches or when the column is NULL; if
        /// several rows match, only the first one read is used.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            using (PPContexto contexto = new PPContexto(Motor.PPContexto.CadenaConexion, Motor.Settings))
            {



                // The connection is opened explicitly here and closed again after the query, on
                // the context created for this call.
                var conec = new ConsultasConexion(contexto);
                conec.Conectar();
                DataTable dt = new DataTable();

                // The three values are passed as named bind parameters rather than being written
                // into the SQL text.
                string consulta = $@"
                    SELECT 
                    DA_FECHAAFILIAC_FONDO_PEN AS FECHA
                    FROM HUMANO.TAB_PPP_SALUD WHERE CO_ENTIDAD = :CODENTIDAD 
                            AND CO_EMPLEADO = :CODEMPLEADO
                            AND CO_NUMVINCULA = :NUMVINCULACION
                ";

                // Names and values are passed as two strings separated by semicolons, paired by
                // position, and each value is prefixed with ":". For example, codEntidad 5,
                // codEmpleado 12 and numVinculacion 1 give the names
                // "CODENTIDAD;CODEMPLEADO;NUMVINCULACION" and the values ":5;:12;:1".
                conec.Ejecutar(consulta, dt, CommandType.Text, "CODENTIDAD" + ";" + "CODEMPLEADO" + ";" + "NUMVINCULACION" , ":" + codEntidad + ";" + ":" + codEmpleado + ";" + ":" + numVinculacion);
                conec.Desconectar();

                // The DBNull check comes before the cast, because a NULL column comes back as
                // DBNull.Value, which cannot be cast to DateTime?.
                if (dt.Rows.Count > 0 && dt.Rows[0]["FECHA"] != DBNull.Value)
                {
                    return (DateTime?)dt.Rows[0]["FECHA"];
                } else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Returns the private fund history of the bonds of one prestación, newest first by
        /// FECHAINICIAL. When fechaDesde is null the date bound is skipped; otherwise only periods
        /// starting on or after it are kept, for example fechaDesde 2010-01-01 keeps a period
        /// starting that same day.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // This empty list is replaced by the query result, and the query also returns an empty
            // list when nothing matches.
            List<HistoriaFondoPrivado_M> lista = new List<HistoriaFondoPrivado_M>();

            // A private context is opened on the shared context's connection string, so reading
            // this history leaves _contexto's tracker unchanged.
            using (PEParticularContexto contexto = new PEParticularContexto(_contexto.CadenaConexion, Motor.Settings))
            {
                lista = await (from bon in contexto.HistoriaFondoPrivado_MPE
                               join bonS in contexto.Bono_MPE on bon.CODBONO equals bonS.CODBONO
                               join pres in contexto.Prestacion_MPE on bonS.CODPRESTACION equals pres.CODPRESTACION

                               where bonS.CODPRESTACION == codPrestacion
                               && (fechaDesde == null || bon.FECHAINICIAL >= fechaDesde)
                               orderby bon.FECHAINICIAL descending
                               select new HistoriaFondoPrivado_M
                               {
                                   CODBONO = bon.CODBONO,
                                   CODBONOPRIVADOHISTORIA = bon.CODBONOPRIVADOHISTORIA,
                                   TIPOVINCULACION = bon.TIPOVINCULACION,
                                   EMPLEADOR = bon.EMPLEADOR,
                                   FECHAINICIAL = bon.FECHAINICIAL,
                                   FECHAFINAL = bon.FECHAFINAL,
                                   FONDOPENSION = bon.FONDOPENSION,
                                   TIEMPOCOTIZADODIAS = bon.TIEMPOCOTIZADODIAS,
                                   TIEMPOCOTIZADOMESES = bon.TIEMPOCOTIZADOMESES,
                                   SALDOACTUAL = bon.SALDOACTUAL,
                                   INGRESOBASECOTIZACION = bon.INGRESOBASECOTIZACION,
                                   DESDEPASE = bon.DESDEPASE,
                                   RENTADESDELPASE = bon.RENTADESDELPASE,
                                   SANCION = bon.SANCION
                               }).ToListAsync();
            }
            // The list is fully materialized by ToListAsync before the context is disposed at the
            // end of the using block.
            return lista;
        }

        /// <summary>
        /// codBono is compared with CODPRESTACION, and all four keys must match. Callers use this
        /// to choose between InsertarDocumentoCriterio and ActualizarDocumentoCriterio.
        /// </summary>
        public bool ExisteDocumentoCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.BonoDocCriterio_MPE.Any(x => x.CODPRESTACION == codBono && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                           && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        /// <summary>
        /// The row must already exist, as checked by ExisteDocumentoCriterio; with no match,
        /// registro is null and setting CUMPLE throws. SaveChanges writes every change that
        /// _contexto is tracking, not only this one.
        /// </summary>
        public void ActualizarDocumentoCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var registro = SeleccionarDocumentoCriterio(codBono, codTipoDocumento, codCriterio, fase);
            registro.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Uses the same four-key match as ExisteDocumentoCriterio. The row comes back tracked by
        /// _contexto, so changes to it are saved by the next SaveChanges.
        /// </summary>
        private BonoDocCriterio_MPE SeleccionarDocumentoCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.BonoDocCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codBono && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                           && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        /// <summary>
        /// The new row is saved at once, so each call makes its own round trip to the database. A
        /// duplicate key set is not checked here; callers rely on ExisteDocumentoCriterio first.
        /// </summary>
        public void InsertarDocumentoCriterio(BonoDocCriterio_MPE modelo)
        {
            _contexto.BonoDocCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

    }
}
