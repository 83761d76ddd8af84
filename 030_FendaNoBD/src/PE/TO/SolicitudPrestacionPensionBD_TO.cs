/*
 * Reads and writes pension-claim data for one benefit code, the legal representative, substitution
 * and beneficiaries, through the shared _peContexto taken from the Motor. Employment dates and the
 * DANE code are instead read from a PEParticularContexto that each call builds from the given
 * connection string and disposes before returning. The insert and update methods call SaveChanges
 * themselves, so each call commits its own change at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.BD.Contexto.TO;
using System.Data.SqlClient;
using Dapper;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace FendaNo.BD.PE.TO
{
    public partial class SolicitudPrestacionPensionBD_TO : BaseBD
    {
        private readonly PEPrestacionContexto_TO _contexto;
        /// <summary>
        /// Every method without a connection-string parameter reads or writes through this context,
        /// so entities it tracks stay attached across calls.
        /// </summary>
        private readonly PEContexto _peContexto;

        public SolicitudPrestacionPensionBD_TO(Motor motor)
            : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
            _peContexto = motor.PEContexto;
        }

        #region PensionRepresenLegal_MPE

        public PensionRepresenLegal_MPE ObtenerPensionRepresentanteLegal(decimal codPrestacion)
        {
            var modelo = _peContexto.PensionRepresenLegal_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (modelo != null)
            {
                // INDICARELACIONSOLICITANTE stores a relationship code as text, so the code is
                // compared as a string and then replaced by the relationship name. The entity
                // is read without tracking, so a later SaveChanges on _peContexto does not write
                // the name back. If no matching code exists, the raw value is kept.
                var relacionSolicitante = _peContexto.Parentesco_MPP.FirstOrDefault(x => x.CODPARENTESCO.ToString() == modelo.INDICARELACIONSOLICITANTE);

                if (relacionSolicitante != null)
                    modelo.INDICARELACIONSOLICITANTE = relacionSolicitante.PARENTESCO;
            }

            // Null when the benefit has no legal representative.
            return modelo;
        }

        public DateTime? ObtenerFechaPosesion(decimal codPrestacion, string cadenaConexion)
        {
            using (var PEContextoParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var prestacion = PEContextoParticular.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                // Of the employee's links, the one with the latest FECHAINGRESOEMPRESA wins, so
                // with several hires the date comes from the most recent; the result is null when
                // no link exists.
                var modelo = PEContextoParticular.Vinculacion_MPP
                                                 .OrderByDescending(x => x.FECHAINGRESOEMPRESA)
                                                 .FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);

                return modelo?.POSESIONFECHA;
            }
        }

        public PensionSustitucion_MPE ObtenerPensionSustitucion(decimal codPrestacion)
        {
            // This query has no AsNoTracking, so unless the context turns tracking off by default,
            // edits to the returned object are written by the next SaveChanges on _peContexto.
            return _peContexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        #endregion

        #region PensionBeneficiario_MPE

        public List<PensionBeneficiario_M_TO> CargarPensionBeneficiarios(decimal codPrestacion)
        {
            // Each row is wrapped in a PensionBeneficiario_M_TO with only PensionBeneficiario set;
            // no matching rows give an empty list, not null.
            var listaBeneficiarios = _peContexto.PensionBeneficiario_MPE.Where(pb => pb.CODPRESTACION == codPrestacion).Select(pb => new PensionBeneficiario_M_TO
            {
                PensionBeneficiario = pb
            }).ToList();
            return listaBeneficiarios;
        }


        public DateTime? ObtenerFechaRetiro(decimal codPrestacion, string cadenaConexion)
        {
            using (var PEContextoParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var prestacion = PEContextoParticular.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                // Only links with RETIROCONFIRMADO equal to "S" count, and among them the latest
                // hire gives the retirement date.
                var modelo = PEContextoParticular.Vinculacion_MPP
                                                 .OrderByDescending(x => x.FECHAINGRESOEMPRESA)
                                                 .FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO && x.RETIROCONFIRMADO == "S");

                return modelo?.RETIROFECHA;
            }
        }

        #endregion

        public string ObtenerCodigoDane(string codDependencia, string cadenaConexion)
        {
            using (var PEContextoParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Each DependenciaGobiernaXTipo row joins to its governing dependency, or to
                // itself when CODDEPENDENCIAGOBIERNA is null. For example, a row with
                // CODDEPENDENCIA "A" and CODDEPENDENCIAGOBIERNA "B" yields B's CODALTERNO, while
                // the same row with a null governing code yields A's.
                var query = PEContextoParticular.DependenciaGobiernaXTipo.Join(PEContextoParticular.Dependencia_MPE,
                                                                               DG => (DG.CODDEPENDENCIAGOBIERNA ?? DG.CODDEPENDENCIA),
                                                                               D => D.CODDEPENDENCIA,
                                                                               (DG, D) => new { DG, D }).Where(h => h.DG.CODDEPENDENCIA == codDependencia).Select(h => h.D.CODALTERNO);

                // Null when no row matches; if several match, no ordering is applied, so which one
                // is returned is not fixed.
                return query.FirstOrDefault();
            }
        }

        public void InsertarPensionRepresentanteLegal(PensionRepresenLegal_MPE pensionRepresentanteLegal)
        {
            // The entity becomes tracked by _peContexto and is committed at once.
            _peContexto.PensionRepresenLegal_MPE.Add(pensionRepresentanteLegal);
            _peContexto.SaveChanges();
        }

        public void ActualizarPensionRepresentanteLegal(PensionRepresenLegal_MPE pensionRepresentanteLegal)
        {
            // Looks up the stored record by CODPRESTACION, the same key
            // ObtenerPensionRepresentanteLegal reads by.
            var pensionRepresentanteLegal_BD = _peContexto.PensionRepresenLegal_MPE.FirstOrDefault(x => x.CODPRESTACION == pensionRepresentanteLegal.CODPRESTACION);

            // With no stored record nothing is inserted or saved, and the call returns silently.
            if (pensionRepresentanteLegal_BD != null)
            {
                // Copies the editable fields one by one onto the tracked entity; any column not
                // listed here keeps its stored value.
                pensionRepresentanteLegal_BD.NOMBRE1 = pensionRepresentanteLegal.NOMBRE1;
                pensionRepresentanteLegal_BD.NOMBRE2 = pensionRepresentanteLegal.NOMBRE2;
                pensionRepresentanteLegal_BD.APELLIDO1 = pensionRepresentanteLegal.APELLIDO1;
                pensionRepresentanteLegal_BD.APELLIDO2 = pensionRepresentanteLegal.APELLIDO2;
                pensionRepresentanteLegal_BD.CODTIPODOCUMENTO = pensionRepresentanteLegal.CODTIPODOCUMENTO;
                pensionRepresentanteLegal_BD.NUMDOCUMENTO = pensionRepresentanteLegal.NUMDOCUMENTO;
                // Stores whatever the caller passes. An object returned by
                // ObtenerPensionRepresentanteLegal carries the relationship name here instead of
                // the code.
                pensionRepresentanteLegal_BD.INDICARELACIONSOLICITANTE = pensionRepresentanteLegal.INDICARELACIONSOLICITANTE;
                pensionRepresentanteLegal_BD.DIRECCION = pensionRepresentanteLegal.DIRECCION;
                pensionRepresentanteLegal_BD.CODCIUDAD = pensionRepresentanteLegal.CODCIUDAD;
                pensionRepresentanteLegal_BD.MOVIL = pensionRepresentanteLegal.MOVIL;
                pensionRepresentanteLegal_BD.TELEFONO = pensionRepresentanteLegal.TELEFONO;
                pensionRepresentanteLegal_BD.EMAIL = pensionRepresentanteLegal.EMAIL;
                pensionRepresentanteLegal_BD.NUMTARJETAPROFESIONAL = pensionRepresentanteLegal.NUMTARJETAPROFESIONAL;

                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Uses the same filter as CargarPensionBeneficiarios but returns the bare entities.
        /// </summary>
        public List<PensionBeneficiario_MPE> SeleccionarListaBeneficiario(decimal codPrestacion)
        {
            return _peContexto.PensionBeneficiario_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }
    }
}
