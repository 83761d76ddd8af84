/*
 * Reads and writes the records behind a prestación's response through one PensionContexto that the
 * instance owns and disposes with itself. InsertarRespuesta and ActualizarRespuesta each open a
 * transaction and save the response row. They then call InsertarPeticionReporte before
 * InsertarAuxilioActo, so that the petición key created by the first can be stamped on the acto
 * and its detail, and they commit all of it at the end. The Seleccionar methods are single queries
 * that return the first match or null. The codPrestacion overload of SeleccionarAuxilioResultado
 * chains two of those lookups into the subtype/result lookup.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using AuxilioResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.AuxilioResultadoEntidad_MPE_TO;
using FendaNo.Modelo.PE;
using AuxilioRespuesta_MPE = FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO;

namespace EvbeLio.PE.BD
{
    public class AuxilioRespuestaBD : BaseBD
    {
        /// <summary>
        /// Created in the constructor and used by every method; Dispose sets it to null, so any
        /// call after disposal fails when it touches the context.
        /// </summary>
        private PensionContexto _pensionContexto;

        public AuxilioRespuestaBD(Motor motor) : base(motor)
        { _pensionContexto = new PensionContexto(Motor); }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on the managed path, but the field is cleared in both
            // cases before the base class cleans up.
            if (disposing)
            { _pensionContexto.Dispose(); }
            _pensionContexto = null;
            base.Dispose(disposing);
        }

        public AuxilioRespuesta_MPE SeleccionarAuxilioRespuesta(decimal codPrestacion)
        {
            // Returns null when the prestación has no response; with no ordering, the database
            // decides which of several matching rows comes first.
            return _pensionContexto.AuxilioRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public void InsertarRespuesta(AuxilioRespuesta_MPE modelo, AuxilioActo_MPE auxilioActo, PeticionReporte_M peticionReporte, string usuarioAsignado)
        {
            // The response, petición and acto inserts share this transaction; if anything throws
            // before Commit, disposing the uncommitted transaction rolls all of them back.
            using (var transaction = _pensionContexto.Database.BeginTransaction())
            {
                // Creation and modification stamps start equal: both use local DateTime.Now and
                // the user from Motor's certificate.
                modelo.FECHACREACION = DateTime.Now;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOCREACION = Motor.Certificado.Usuario;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                _pensionContexto.AuxilioRespuesta_MPE.Add(modelo);
                // Saved before the helpers run; each helper calls SaveChanges itself inside the
                // same open transaction.
                _pensionContexto.SaveChanges();

                decimal? codPeticion = InsertarPeticionReporte(peticionReporte);
                InsertarAuxilioActo(auxilioActo, codPeticion, usuarioAsignado);

                transaction.Commit();
            }
        }

        public void ActualizarRespuesta(AuxilioRespuesta_MPE modelo, AuxilioActo_MPE auxilioActo, PeticionReporte_M peticionReporte, string usuarioAsignado)
        {
            using (var transaction = _pensionContexto.Database.BeginTransaction())
            {
                var entity = _pensionContexto.AuxilioRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION);
                // When no response exists for the prestación, the update is skipped silently, yet
                // the petición and acto below are still inserted and committed.
                if (entity != null)
                {
                    // Copies the result and four groups of act data (main, aclaratoria,
                    // revocatoria, recurso); the creation fields on the stored row are left as
                    // they were.
                    entity.CODPRESTACIONRESULTADO = modelo.CODPRESTACIONRESULTADO;

                    entity.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
                    entity.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
                    entity.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
                    entity.MOTIVOACTOADMINISTRATIVO = modelo.MOTIVOACTOADMINISTRATIVO;

                    entity.CODACTOADMACLARATORIA = modelo.CODACTOADMACLARATORIA;
                    entity.FECHAACTOADMACLARATORIA = modelo.FECHAACTOADMACLARATORIA;
                    entity.NUMEROACTOADMACLARATORIA = modelo.NUMEROACTOADMACLARATORIA;
                    entity.MOTIVOACTOADMACLARATORIA = modelo.MOTIVOACTOADMACLARATORIA;

                    entity.CODACTOADMREVOCATORIA = modelo.CODACTOADMREVOCATORIA;
                    entity.FECHAACTOADMREVOCATORIA = modelo.FECHAACTOADMREVOCATORIA;
                    entity.NUMEROACTOADMREVOCATORIA = modelo.NUMEROACTOADMREVOCATORIA;
                    entity.MOTIVOACTOADMREVOCATORIA = modelo.MOTIVOACTOADMREVOCATORIA;

                    entity.CODACTOADMRECURSO = modelo.CODACTOADMRECURSO;
                    entity.FECHAACTOADMRECURSO = modelo.FECHAACTOADMRECURSO;
                    entity.NUMEROACTOADMRECURSO = modelo.NUMEROACTOADMRECURSO;
                    entity.MOTIVOACTOADMRECURSO = modelo.MOTIVOACTOADMRECURSO;

                    entity.FECHAMODIFICACION = DateTime.Now;
                    entity.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                    _pensionContexto.SaveChanges();
                }

                decimal? codPeticion = InsertarPeticionReporte(peticionReporte);
                InsertarAuxilioActo(auxilioActo, codPeticion, usuarioAsignado);

                transaction.Commit();
            }
        }

        private decimal? InsertarPeticionReporte(PeticionReporte_M peticionReporte)
        {
            // Stays null when no petición is given, which tells InsertarAuxilioActo to keep the
            // acto's own CODPETICION and to skip the detail row.
            decimal? codPeticion = null;

            if (peticionReporte != null)
            {
                var reporte = _pensionContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == peticionReporte.Reporte.CODREPORTE);
                // Before the petición is added, the report it refers to is marked as not requiring
                // a digital signature.
                reporte.REQUIEREFIRMADIGITAL = "N";
                _pensionContexto.SaveChanges();

                // The key comes from Motor's global "Peticion" sequence rather than the table, and
                // it is set on the entity before Add so it is saved with that key.
                codPeticion = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
                peticionReporte.Peticion.CODPETICION = codPeticion.Value;
                _pensionContexto.Peticion_MPE.Add(peticionReporte.Peticion);
                _pensionContexto.SaveChanges();
            }

            return codPeticion;
        }

        private void InsertarAuxilioActo(AuxilioActo_MPE auxilioActo, decimal? codPeticion, string usuarioAsignado)
        {
            // Only overwrites CODPETICION when a petición was just created.
            if (codPeticion.HasValue) auxilioActo.CODPETICION = codPeticion;

            // The new key is the table's current maximum plus one, or 1 when the table is empty;
            // for example, a maximum of 41 gives 42. The Any check keeps Max from running on an
            // empty table.
            decimal maxCodAuxilioActo = 0;
            if (_pensionContexto.AuxilioActo_MPE.Any()) maxCodAuxilioActo = _pensionContexto.AuxilioActo_MPE.Max(x => x.CODAUXILIOACTO);
            auxilioActo.CODAUXILIOACTO = ++maxCodAuxilioActo;
            _pensionContexto.AuxilioActo_MPE.Add(auxilioActo);
            _pensionContexto.SaveChanges();

            // A detail row is written only alongside a new petición. It gets state "I", the
            // assigned user and the acto's flujo, and its key is computed the same max-plus-one
            // way.
            if (codPeticion.HasValue)
            {
                decimal maxCodAuxilioActoDet = 0;
                if (_pensionContexto.AuxilioActoDet_MPE.Any()) maxCodAuxilioActoDet = _pensionContexto.AuxilioActoDet_MPE.Max(x => x.CODAUXILIOACTODET);

                var auxilioActoDet = new AuxilioActoDet_MPE
                {
                    CODAUXILIOACTODET = ++maxCodAuxilioActoDet,
                    CODAUXILIOACTO = auxilioActo.CODAUXILIOACTO,
                    CODAUXILIOACTOFLUJO = auxilioActo.CODAUXILIOACTOFLUJO,
                    ESTADO = "I",
                    USUARIOASIGNADO = usuarioAsignado
                };
                _pensionContexto.AuxilioActoDet_MPE.Add(auxilioActoDet);
                _pensionContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Resultado configurado para el subtipo del auxilio y el resultado de su respuesta; null si no tiene respuesta
        /// </summary>
        public AuxilioResultado_MPE SeleccionarAuxilioResultado(decimal codPrestacion)
        {
            // Both the response and the auxilio must exist; if either is missing the result is
            // null.
            var respuesta = SeleccionarAuxilioRespuesta(codPrestacion);
            var auxilio = _pensionContexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (respuesta == null || auxilio == null) return null;
            // Combines the auxilio's subtype with the response's result code; for example, subtype
            // 3 and result 7 look up the row configured for (3, 7).
            return SeleccionarAuxilioResultado(auxilio.CODSUBTIPOPRESTACION, respuesta.CODPRESTACIONRESULTADO);
        }

        public AuxilioResultado_MPE SeleccionarAuxilioResultado(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            // Matches on the subtype/result pair; null when that pair has no configuration.
            return _pensionContexto.AuxilioResultado_MPE.FirstOrDefault(x => x.CODSUBTIPOPRESTACION == codSubTipoPrestacion && x.CODPRESTACIONRESULTADO == codPrestacionResultado);
        }

        public AuxilioResultadoEntidad_MPE SeleccionarAuxilioResultadoEntidad(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            // Uses the same pair as the other overload, but against the per-entity result table.
            return _pensionContexto.AuxilioResultadoEntidad_MPE.FirstOrDefault(x => x.CODSUBTIPOPRESTACION == codSubTipoPrestacion && x.CODPRESTACIONRESULTADO == codPrestacionResultado);
        }

        public AuxilioAsignacionDet_MPE SeleccionarAuxilioAsignacionDet(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            return _pensionContexto.AuxilioAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
        }

        public PrestacionResultado_MPE SeleccionarPrestacionResultado(decimal codResultado)
        {
            return _pensionContexto.PrestacionResultado_MPE.FirstOrDefault(x => x.CODPRESTACIONRESULTADO == codResultado);
        }

        /// <summary>
        /// Datos generales del auxilio: el auxilio, la información de la prestación y su subtipo; null si no hay auxilio.
        /// </summary>
        public AuxilioDatosGenerales_M SeleccionarAuxilioDatosGenerales(decimal codPrestacion)
        {
            // Inner joins are used, so the auxilio must also have a PrestacionInfo row and a
            // TipoPrestacionAuxilio whose CODTIPOPRESTACION equals its CODSUBTIPOPRESTACION;
            // otherwise the result is null.
            return (from au in _pensionContexto.Auxilio_MPE
                    join pi in _pensionContexto.PrestacionInfo_MPE on au.CODPRESTACION equals pi.CODPRESTACION
                    join tp in _pensionContexto.TipoPrestacionAuxilio_MPE on au.CODSUBTIPOPRESTACION equals tp.CODTIPOPRESTACION
                    where au.CODPRESTACION == codPrestacion
                    select new AuxilioDatosGenerales_M
                    {
                        Auxilio = au,
                        PrestacionInfo = pi,
                        TipoPrestacionAuxilio = tp
                    }).FirstOrDefault();
        }
    }
}
