/*
 * Reads and writes the records of an OT prestación's response, its result, its assignments and its
 * general data, all through one PreOTContexto created with the object. InsertarRespuesta and
 * ActualizarRespuesta each open a transaction on that context and save the response first. They
 * then call InsertarPeticionReporte and then InsertarPresOTActo, in that order, so the new act can
 * carry the petition code just generated. The transaction is committed only after all these saves
 * succeed. The remaining methods are read-only queries that return the first match or null.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Entity;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using PresOTActo_MPE = EvbeLio.PE.Modelo.PresOTActo_MPE;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PresOTResultadoEntidad_MPE = EvbeLio.PE.Modelo.PresOTResultadoEntidad_MPE;
using PresOTResultado_MPE = EvbeLio.PE.Modelo.PresOTResultado_MPE;
using PresOTActoDet_MPE = EvbeLio.PE.Modelo.PresOTActoDet_MPE;

namespace EvbeLio.PE.BD
{
    public class PresOTRespuestaBD : BaseBD
    {
        /// <summary>
        /// Every query and save in this class goes through this single context, which is why a
        /// transaction begun on its Database covers the response, petition, act and detail writes
        /// alike.
        /// </summary>
        private PreOTContexto _prOTContexto;
        public PresOTRespuestaBD(Motor motor) : base(motor) { _prOTContexto = new PreOTContexto(Motor); }
        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on an explicit dispose, but the field is cleared in
            // both cases, so any method called afterwards fails on a null context.
            if (disposing) _prOTContexto.Dispose();
            _prOTContexto = null;
            base.Dispose(disposing);
        }

        public PresOTRespuesta_MPE SeleccionarPresOTRespuesta(Decimal codPrestacion)
        {
            // Looks up the response by prestación code alone and gives null when the prestación
            // has no response yet.
            return _prOTContexto.PresOTRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PresOTResultadoEntidad_MPE SeleccionarOTResultadoEntidad(Decimal codTipoPrestacion, Decimal codTipoTramite, Decimal codPrestacionResultado)
        {
            return _prOTContexto.PresOTResultadoEntidad_MPE.FirstOrDefault(x=> x.CODPRESTACIONRESULTADO == codPrestacionResultado && x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        public void InsertarRespuesta(PresOTRespuesta_MPE modelo, PresOTActo_MPE presOTActo, PeticionReporte_M peticionReporte, string usuarioAsignado)
        {
            using (var transaccion = _prOTContexto.Database.BeginTransaction())
            {
                // Creation and modification stamps are both set here, and they take their user
                // from the certificate held by Motor.
                modelo.FECHACREACION = DateTime.Now;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOCREACION = Motor.Certificado.Usuario;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                _prOTContexto.PresOTRespuesta_MPE.Add(modelo);
                // The response is saved before the petition and act. If a later step throws, the
                // using block disposes the transaction without Commit, so this insert is rolled
                // back as well.
                _prOTContexto.SaveChanges();

                var codPeticion = InsertarPeticionReporte(peticionReporte);
                InsertarPresOTActo(presOTActo, codPeticion, usuarioAsignado);

                transaccion.Commit();
            }
        }

        public void ActualizarRespuesta(PresOTRespuesta_MPE modelo, PresOTActo_MPE presOTActo, PeticionReporte_M peticionReporte, string usuarioAsignado)
        {
            using (var transaccion = _prOTContexto.Database.BeginTransaction())
            {
                // When no response exists for the code, nothing is updated, yet the petition and
                // act below are still inserted and committed.
                var item = _prOTContexto.PresOTRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
                if (item != null)
                {
                    // Only the result and the four groups of administrative acts (act,
                    // clarification, revocation, appeal) are copied. Creation user and date stay
                    // as stored, and the modification stamp is refreshed below.
                    item.CODPRESTACIONRESULTADO = modelo.CODPRESTACIONRESULTADO;

                    item.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
                    item.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
                    item.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
                    item.MOTIVOACTOADMINISTRATIVO = modelo.MOTIVOACTOADMINISTRATIVO;

                    item.CODACTOADMACLARATORIA = modelo.CODACTOADMACLARATORIA;
                    item.FECHAACTOADMACLARATORIA = modelo.FECHAACTOADMACLARATORIA;
                    item.NUMEROACTOADMACLARATORIA = modelo.NUMEROACTOADMACLARATORIA;
                    item.MOTIVOACTOADMACLARATORIA = modelo.MOTIVOACTOADMACLARATORIA;

                    item.CODACTOADMREVOCATORIA = modelo.CODACTOADMREVOCATORIA;
                    item.FECHAACTOADMREVOCATORIA = modelo.FECHAACTOADMREVOCATORIA;
                    item.NUMEROACTOADMREVOCATORIA = modelo.NUMEROACTOADMREVOCATORIA;
                    item.MOTIVOACTOADMREVOCATORIA = modelo.MOTIVOACTOADMREVOCATORIA;

                    item.CODACTOADMRECURSO = modelo.CODACTOADMRECURSO;
                    item.FECHAACTOADMRECURSO = modelo.FECHAACTOADMRECURSO;
                    item.NUMEROACTOADMRECURSO = modelo.NUMEROACTOADMRECURSO;
                    item.MOTIVOACTOADMRECURSO = modelo.MOTIVOACTOADMRECURSO;

                    item.FECHAMODIFICACION = DateTime.Now;
                    item.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                    _prOTContexto.SaveChanges();
                }

                var codPeticion = InsertarPeticionReporte(peticionReporte);
                InsertarPresOTActo(presOTActo, codPeticion, usuarioAsignado);

                transaccion.Commit();
            }
        }

        /// <summary>
        /// With no report request this returns null, and InsertarPresOTActo then skips both the
        /// petition link and the detail row. Otherwise it marks the report as not needing a digital
        /// signature, then saves a new petition and returns its code.
        /// </summary>
        private decimal? InsertarPeticionReporte(PeticionReporte_M peticionReporte)
        {
            Decimal? codPeticion = null;

            if (peticionReporte != null)
            {
                var itemReporte = _prOTContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == peticionReporte.Reporte.CODREPORTE);
                itemReporte.REQUIEREFIRMADIGITAL = "N";
                _prOTContexto.SaveChanges();

                // The petition code comes from Motor's global "Peticion" sequence rather than from
                // a table maximum. It is written into the petition before Add so the insert
                // carries it.
                codPeticion = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
                peticionReporte.Peticion.CODPETICION = codPeticion.Value;

                _prOTContexto.Peticion_MPE.Add(peticionReporte.Peticion);
                _prOTContexto.SaveChanges();
            }

            return codPeticion;
        }

        private void InsertarPresOTActo(PresOTActo_MPE presOTActo, Decimal? codPeticion, string usuarioAsignado)
        {
            // A null code leaves whatever CODPETICION the caller already set on the act.
            if (codPeticion != null) presOTActo.CODPETICION = codPeticion;

            Decimal codigo = 0;
            // Takes the current largest CODPRESOTACTO plus one, starting at 1 when the table is
            // empty. For example, a maximum of 41 gives 42. The value is read inside the open
            // transaction, just before the insert.
            // An exclusive lock, held until the transaction ends, keeps concurrent saves from
            // reading the same maximum: an application lock on SQL Server, the table on Oracle.
            _prOTContexto.Database.ExecuteSqlCommand(Motor.Certificado.TipoBD == EnumTipoBD.Oracle
                ? "LOCK TABLE PRESOTACTO_TPE IN EXCLUSIVE MODE"
                : "EXEC sp_getapplock @Resource = 'PresOTActo_MPE', @LockMode = 'Exclusive', @LockOwner = 'Transaction'");
            if (_prOTContexto.PresOTActo_MPE.Any()) codigo = _prOTContexto.PresOTActo_MPE.Max(x => x.CODPRESOTACTO);
            presOTActo.CODPRESOTACTO = ++codigo;
            _prOTContexto.PresOTActo_MPE.Add(presOTActo);
            _prOTContexto.SaveChanges();

            /** INSERTA UN PRESOTACTODET CUANDO TENGO UN REPORTE y así me APARECE EN EL FLUJO DE TRABAJO INDIVIDUAL **/
            if (codPeticion != null )
            {
                // The detail code is derived the same way as the act code, maximum plus one. For
                // example, an empty detail table gives 1 and a maximum of 7 gives 8.
                codigo = 0;
                if (_prOTContexto.PresOTActoDet_MPE.Any()) codigo = _prOTContexto.PresOTActoDet_MPE.Max(x => x.CODPRESOTACTODET);

                // The detail links the new act and its flow, starts in state "I" and is assigned
                // to usuarioAsignado. It is only created when a petition was just inserted, so
                // acts without a report get no detail row.
                var presOTActoDetalle = new PresOTActoDet_MPE()
                {
                    CODPRESOTACTODET = ++codigo,
                    CODPRESOTACTO = presOTActo.CODPRESOTACTO,
                    CODPRESOTACTOFLUJO = presOTActo.CODPRESOTACTOFLUJO,
                    ESTADO = "I",
                    USUARIOASIGNADO = usuarioAsignado
                };
                _prOTContexto.PresOTActoDet_MPE.Add(presOTActoDetalle);
                _prOTContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Matches on all three keys and returns null when no row has that combination.
        /// </summary>
        public PresOTResultado_MPE SeleccionarPresOTResultado(Decimal codTipoPrestacion, Decimal codTipoTramite, Decimal codPrestacionResultado)
        {
            return _prOTContexto.PresOTResultado_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite && x.CODPRESTACIONRESULTADO == codPrestacionResultado);
        }

        /// <summary>Resultado de la respuesta registrada de la prestación, según su tipo y trámite; null si no tiene respuesta</summary>
        public PresOTResultado_MPE SeleccionarPresOTResultado(Decimal codPrestacion)
        {
            // The response supplies the result code, and the prestación view supplies the type and
            // procedure, and the result row must match all three. For example, a response with
            // result 3 on a prestación of type 5 and procedure 2 finds the result row (5, 2, 3).
            // Because these are inner joins, a missing link in any table gives null.
            return (from r in _prOTContexto.PresOTRespuesta_MPE
                    join p in _prOTContexto.PrestacionOT_VPE on r.CODPRESTACION equals p.CODPRESTACION
                    join res in _prOTContexto.PresOTResultado_MPE on new { p.CODTIPOPRESTACION, p.CODTIPOTRAMITE, r.CODPRESTACIONRESULTADO } equals new { res.CODTIPOPRESTACION, res.CODTIPOTRAMITE, res.CODPRESTACIONRESULTADO }
                    where r.CODPRESTACION == codPrestacion
                    select res).FirstOrDefault();
        }

        public PresOTAsignacionDet_MPE SeleccionarPresOTAsignacionDet(Decimal codPrestacion, Decimal codAsignacion)
        {
            // Both the prestación and the assignment code must match, and null is returned if
            // either differs.
            return _prOTContexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }

        public PrestacionResultado_MPE SeleccionarPrestacionResultado(Decimal codResultado)
        {
            // Searches the result catalogue by its code only, with no type or procedure filter.
            return _prOTContexto.PrestacionResultado_MPE.FirstOrDefault(x => x.CODPRESTACIONRESULTADO == codResultado);
        }

        /// <summary>Datos generales de la prestación OT: la vista, su información, tipo padre, tipo y trámite; null si no existe</summary>
        public PresOTDatosGenerales_M SeleccionarPresOTDatosGenerales(Decimal codPrestacion)
        {
            // The type table is joined twice, once through the parent type code and once through
            // the prestación's own type. All joins are inner, so a missing info row, type or
            // procedure makes the whole result null.
            return (from po in _prOTContexto.PrestacionOT_VPE
                    join pi in _prOTContexto.PrestacionInfo_MPE on po.CODPRESTACION equals pi.CODPRESTACION
                    join tpp in _prOTContexto.TipoPrestacionOT_MPE on po.CODTIPOPRESTACIONPADRE equals tpp.CODTIPOPRESTACION
                    join tp in _prOTContexto.TipoPrestacionOT_MPE on po.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                    join tt in _prOTContexto.TipoTramiteOT_MPE on po.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE
                    where po.CODPRESTACION == codPrestacion
                    select new PresOTDatosGenerales_M
                    {
                        PrestacionOT = po,
                        PrestacionInfo = pi,
                        TipoPrestacionPadre = tpp,
                        TipoPrestacion = tp,
                        TipoTramite = tt
                    }).FirstOrDefault();
        }
    }
}
