/*
 * Reads and writes the document and observation records attached to benefit cases, using two
 * Entity Framework contexts taken from the Motor, plus Oracle connections queried with Dapper for
 * the joined document checklists. General document methods and the OT methods share _contexto, and
 * pension methods use _peContexto. Each insert or delete calls SaveChanges right away, so every
 * call commits on its own. Observation inserts first work out the next key as the current maximum
 * plus one, then stamp the date and user. Two phase methods reduce a case's state code to phase 1,
 * 2, 3 or 0.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.Particular.PE;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionDocumentoBD_TO : BaseBD
    {
        #region Constructores

        /// <summary>
        /// All three fields are set once in the constructor, so one instance keeps working against
        /// the same contexts and connection string.
        /// </summary>
        private BDContextoPrestacionesEconomicas_TO _contexto;
        private readonly PEContexto _peContexto;
        private readonly IDbConnection _dbConnection;

        public PrestacionDocumentoBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
            // The connection is only built here, not opened; Dapper's Query opens a closed
            // connection for the call and closes it afterwards.
            _dbConnection = new OracleConnection(motor.CadenaConexionBDContextoPrestacionesEconomicasTO);
            _peContexto = motor.PEContexto;
        }


        #endregion Constructores

        public decimal ObtenerFasePension(decimal codPrestacion)
        {
            // If no pension row matches, FirstOrDefault yields null and reading the state throws
            // NullReferenceException, so callers must pass an existing case code.
            var fase = _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACIONPENSION;

            // State codes fall into three groups. For example, state 5 gives phase 2, state 22
            // gives phase 3, and any code outside the listed ones, such as 6, gives 0.
            if (fase == 1 || fase == 2 || fase == 4)
                return 1;
            else if (fase == 3 || fase == 5 || fase == 19)
                return 2;
            else if (fase == 12 || fase == 17 || fase == 22)
                return 3;

            return 0;
        }

        public List<PrestacionOtroDocumento_MPE> SeleccionarOtroDocumentoLista(decimal codPrestacionEconomica, string ruta = "Entidad", string cadenaConexion = "")
        {
            // A new PEParticularContexto is created for each call from the given connection string
            // and Motor.Settings, and the using block disposes it. Rows are filtered on the ruta
            // value, which defaults to "Entidad", and sorted by their key. If nothing matches, the
            // result is an empty list.
            using (var _contextoPE = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return _contextoPE.PrestacionOtroDocumento_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.RUTA == ruta).OrderBy(x => x.CODPRESTACIONOTRODOCUMENTO).ToList();

            }
        }

        public bool ValidarDocumentosPrestacion(decimal codPrestacionEconomica, string cadenaConexion)
        {
            OracleConnection cn = new OracleConnection(cadenaConexion);
            // Lists every mandatory ('S') document type set up for this case's benefit type and
            // procedure type. The LEFT JOIN to uploaded documents turns EXISTE into 1 when a file
            // exists and 0 when it is missing.
            string sql = @"
                        SELECT
                        PE.CODPRESTACIONECONOMICA
                        , TT.CODTIPODOCUMENTO
                        , TD.TIPODOCUMENTO
                        , TT.ESOBLIGATORIO
                        , PD.NOMBREORIGINAL
                        , PD.RUTA
                        , CASE WHEN PD.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END EXISTE
                        FROM TDOCUMENTOXTPRESTACION_TPE TT
                        INNER JOIN TIPODOCUMENTO_TPE TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
                        INNER JOIN PRESTACIONECONOMICA_TPE PE ON PE.CODPRESTACIONECONOMICA = :codPrestacionEconomica
                        LEFT JOIN PRESTACIONDOCUMENTO_TPE PD ON PD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND PD.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
                        WHERE TT.CODTIPOPRESTACION = PE.CODTIPOPRESTACION
                        AND TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE
                        AND TT.ESOBLIGATORIO = 'S'";

            // Dapper maps each column to the PrestacionDocumento_TO property of the same name, so
            // EXISTE fills Existe.
            List<PrestacionDocumento_TO> documentos = cn.Query<PrestacionDocumento_TO>(sql, new { codPrestacionEconomica }).ToList();

            // The result is true only when no mandatory row is missing. An empty result also gives
            // true, which happens when nothing is mandatory or when the case code matches no
            // PRESTACIONECONOMICA_TPE row.
            return !documentos.Any(x => x.Existe.Equals(0));
        }

        public PrestacionDocumento_MPE_TO Seleccionar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Returns null when the case has no document of that type.
            return _contexto.PrestacionDocumento_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODOCUMENTO == codTipoDocumento);
        }

        public List<PrestacionDocumento_TO> CargarDocumentos(decimal codPrestacionEconomica)
        {
            // Unlike the validation query, this one returns optional types too, along with
            // validity and the type's notes. The procedure filter only restricts results when the
            // case's procedure is 1. For a case with procedure 2, the OR is true for every row, so
            // types set up under any procedure of that benefit type are listed.
            string sql = @"
        SELECT
        PE.CODPRESTACIONECONOMICA
        , TT.CODTIPODOCUMENTO
        , TD.TIPODOCUMENTO
        , TT.ESOBLIGATORIO
        , PD.NOMBREORIGINAL
        , PD.RUTA
        , PD.ESVALIDO
        , CASE WHEN PD.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END EXISTE
        , TD.OBSERVACIONES
        FROM TDOCUMENTOXTPRESTACION_TPE TT
        INNER JOIN TIPODOCUMENTO_TPE TD ON TD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
        INNER JOIN PRESTACIONECONOMICA_TPE PE ON PE.CODPRESTACIONECONOMICA = :codPrestacionEconomica
        LEFT JOIN PRESTACIONDOCUMENTO_TPE PD ON PD.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO AND PD.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
        WHERE TT.CODTIPOPRESTACION = PE.CODTIPOPRESTACION
        AND (TT.CODTIPOTRAMITE = PE.CODTIPOTRAMITE OR PE.CODTIPOTRAMITE <> 1)";

            // This uses the shared connection built in the constructor, not a caller-supplied
            // connection string.
            List<PrestacionDocumento_TO> documentos = _dbConnection.Query<PrestacionDocumento_TO>(sql, new { codPrestacionEconomica }).ToList();
            return documentos;
        }

        public PrestacionEconomica_MPE_TO Seleccionar(decimal codPrestacionEconomica, BDContextoPrestacionesEconomicas_TO contexto = null)
        {
            // A caller can pass its own context so the read happens in that context's unit of
            // work; passing null falls back to _contexto.
            if (contexto == null)
                contexto = _contexto;

            return contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        public decimal ObtenerConsecutivoObservaciones()
        {
            // The next key is the highest existing key plus one, or 1 on an empty table. For
            // example, a maximum of 41 gives 42. The value is computed in the application with
            // separate Any and Max queries.
            decimal consecutivo = 0;
            if (_contexto.PrestacionDocumentoObs_MPE.Any())
                consecutivo = _contexto.PrestacionDocumentoObs_MPE.Max(x => x.CODPRESTACIONDOCUMENTOOBS);

            return consecutivo + 1;
        }

        public List<PrestacionDocumentoObs_MPE_TO> SeleccionarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            return _contexto.PrestacionDocumentoObs_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODOCUMENTO == codTipoDocumento).ToList();
        }

        public void Insertar(PrestacionDocumento_MPE_TO modelo)
        {
            _contexto.PrestacionDocumento_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public void InsertarObservaciones(PrestacionDocumentoObs_MPE_TO modelo)
        {
            // Key, timestamp and user are always overwritten here, so any values the caller set
            // are lost. The user comes from Motor.Certificado.Usuario, whereas the pension variant
            // uses Motor.Usuario.
            modelo.CODPRESTACIONDOCUMENTOOBS = ObtenerConsecutivoObservaciones();
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Certificado.Usuario;
            _contexto.PrestacionDocumentoObs_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public void Eliminar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Only the first matching row is removed. If no row matches, the call does nothing and
            // nothing is saved.
            var documento = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            if (documento != null)
            {
                _contexto.PrestacionDocumento_MPE.Remove(documento);
                _contexto.SaveChanges();
            }
        }

        // PENSIONES

        public void InsertarPrestacionDocPension(PrestacionDocPension_MPE modelo)
        {
            // Saving on _peContexto commits only pension changes; any pending changes on _contexto
            // stay unsaved.
            _peContexto.PrestacionDocPension_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }

        public PrestacionDocPension_MPE SeleccionarPrestacionDocPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _peContexto.PrestacionDocPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        public PrestacionDocPension_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // This applies the same filter as SeleccionarPrestacionDocPension, and
            // EliminarDocumento relies on it to find the row to delete.
            return _peContexto.PrestacionDocPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            var documento = BuscarDocumento(codPrestacion, codTipoDocumento);
            if (documento != null)
            {
                _peContexto.PrestacionDocPension_MPE.Remove(documento);
                _peContexto.SaveChanges();
            }
        }

        public PrestacionDocPension_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            // Returns the first document of the case of any type. No OrderBy is applied, so which
            // row comes back is not fixed when there are several.
            return _peContexto.PrestacionDocPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public decimal ObtenerConsecutivoObservacionesPre()
        {
            decimal consecutivo = 0;
            // Uses the same max-plus-one scheme as ObtenerConsecutivoObservaciones, applied to the
            // pension observation table.
            if (_peContexto.PrestacionDocObs_MPE.Any())
                consecutivo = _peContexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);

            return consecutivo + 1;
        }

        public void InsertarObservacionesPre(PrestacionDocObs_MPE modelo)
        {
            modelo.CODPRESTACIONDOCOBS = ObtenerConsecutivoObservacionesPre();
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Usuario;
            _peContexto.PrestacionDocObs_MPE.Add(modelo);
            _peContexto.SaveChanges();
        }

        public List<PrestacionDocObs_MPE> SeleccionarObservacionesPre(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The result is an empty list when the case and type have no observations.
            return _peContexto.PrestacionDocObs_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento).ToList();
        }

        // OT INTERNAS

        public decimal ObtenerFaseOT(decimal codPrestacion)
        {
            // The OT state comes from the PrestacionOT_VPE set on _contexto, and a missing row
            // throws just as in the pension version. The groups differ from the pension mapping:
            // 18 in place of 19 for phase 2, and 11, 16 and 21 for phase 3.
            var fase = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACION;

            if (fase == 1 || fase == 2 || fase == 4)
                return 1;
            else if (fase == 3 || fase == 5 || fase == 18)
                return 2;
            else if (fase == 11 || fase == 16 || fase == 21)
                return 3;

            return 0;
        }

        public void InsertarPrestacionDocOT(PrestacionDocOT_MPE_TO modelo)
        {
            // The add is committed at once on _contexto.
            _contexto.PrestacionDocOT_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public PrestacionDocOT_MPE_TO SeleccionarPrestacionDocOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Returns null when no OT document of that type exists for the case.
            return _contexto.PrestacionDocOT_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        public void EliminarPrestacionDocOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // If no row is found, the call does nothing; otherwise the first match is removed and
            // saved.
            var documento = SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
            if (documento != null)
            {
                _contexto.PrestacionDocOT_MPE.Remove(documento);
                _contexto.SaveChanges();
            }
        }

    }
}
