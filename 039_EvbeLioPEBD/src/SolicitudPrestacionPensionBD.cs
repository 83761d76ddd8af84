/*
 * Reads and writes the records of a pension benefit request through one Entity Framework context:
 * the legal representative, the beneficiaries, the succession and heir-payment rows, and the
 * control list. It also looks up dates and codes that depend on the request, taken from the
 * employee's work link and from the dependency tables. Every write method ends with its own
 * SaveChanges. Beneficiaries get their key from ObtenerConsecutivoPensionBeneficiario just before
 * they are added.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using PensionBeneficiario_M = EvbeLio.PE.Modelo.PensionBeneficiario_M;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;


namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Every method works on the same context, so one instance keeps a single unit of work.
    /// </summary>
    public class SolicitudPrestacionPensionBD : BaseBD
    {
        /// <summary>
        /// Entities loaded here without AsNoTracking stay tracked. Any later SaveChanges on this
        /// instance also writes changes that callers make to them, such as the objects returned by
        /// SeleccionarPensionBeneficiario.
        /// </summary>
        private PEPrestacionContexto _contexto;

        /// <summary>
        /// The same engine is passed to the base class and to the context. Its configuration and
        /// certificate are read again later through Motor.
        /// </summary>
        public SolicitudPrestacionPensionBD(Motor MotorBD)
            : base(MotorBD)
        {
            this._contexto = new PEPrestacionContexto(MotorBD);



        }


        public PensionRepresenLegal_MPE ObtenerPensionRepresentanteLegal(decimal codPrestacion)
        {
            var modelo = _contexto.PensionRepresenLegal_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            // The relation field keeps a relationship code as text. When the user value from
            // Motor.Certificado does not pass Util.ValidarNumero, the code is swapped for the
            // relationship name before the row is returned.
            if (modelo != null && !Util.ValidarNumero(Motor.Certificado.Usuario))
            {
                // Compares the numeric code as a string, so a stored "3" matches the relationship
                // whose CODPARENTESCO is 3.
                var parentesco = _contexto.Parentesco_MPP.FirstOrDefault(x => x.CODPARENTESCO.ToString() == modelo.INDICARELACIONSOLICITANTE);
                // The entity is read without tracking, so a later SaveChanges on this same context
                // does not write this name back in place of the code.
                if (parentesco != null) modelo.INDICARELACIONSOLICITANTE = parentesco.PARENTESCO;
            }

            return modelo;
        }

        public void InsertarPensionRepresentanteLegal(PensionRepresenLegal_MPE pensionRepresentanteLegal)
        {
            _contexto.PensionRepresenLegal_MPE.Add(pensionRepresentanteLegal);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// The row to change is found by CODPRESTACION, which is itself never overwritten. If no
        /// row exists, nothing is inserted and nothing is saved.
        /// </summary>
        public void ActualizarPensionRepresentanteLegal(PensionRepresenLegal_MPE pensionRepresentanteLegal)
        {
            var modelo = _contexto.PensionRepresenLegal_MPE
            .FirstOrDefault(x => x.CODPRESTACION == pensionRepresentanteLegal.CODPRESTACION);

            if (modelo != null)
            {
                // Copies the editable fields onto the tracked entity, so SaveChanges sends an
                // update only for the values that really changed.
                modelo.NOMBRE1 = pensionRepresentanteLegal.NOMBRE1;
                modelo.NOMBRE2 = pensionRepresentanteLegal.NOMBRE2;
                modelo.APELLIDO1 = pensionRepresentanteLegal.APELLIDO1;
                modelo.APELLIDO2 = pensionRepresentanteLegal.APELLIDO2;
                modelo.CODTIPODOCUMENTO = pensionRepresentanteLegal.CODTIPODOCUMENTO;
                modelo.NUMDOCUMENTO = pensionRepresentanteLegal.NUMDOCUMENTO;
                modelo.INDICARELACIONSOLICITANTE = pensionRepresentanteLegal.INDICARELACIONSOLICITANTE;
                modelo.DIRECCION = pensionRepresentanteLegal.DIRECCION;
                modelo.CODCIUDAD = pensionRepresentanteLegal.CODCIUDAD;
                modelo.MOVIL = pensionRepresentanteLegal.MOVIL;
                modelo.TELEFONO = pensionRepresentanteLegal.TELEFONO;
                modelo.EMAIL = pensionRepresentanteLegal.EMAIL;
                modelo.NUMTARJETAPROFESIONAL = pensionRepresentanteLegal.NUMTARJETAPROFESIONAL;
                _contexto.SaveChanges();
            }
        }

        public List<PensionBeneficiario_M> CargarPensionBeneficiarios(decimal codPrestacion)
        {
            // Each entity is wrapped in a PensionBeneficiario_M. A request with no beneficiaries
            // gives an empty list, not null.
            var listaPB = _contexto.PensionBeneficiario
                .Where(pb => pb.CODPRESTACION == codPrestacion)
                .Select(pb => new PensionBeneficiario_M { PensionBeneficiario = pb })
                .ToList();

            return listaPB;
        }

        public void InsertarPensionBeneficiario(PensionBeneficiario pensionBeneficiario)
        {
            // The key is set before the entity is added, because it comes from the largest key
            // already stored and not from the database.
            pensionBeneficiario.CODPENSIONBENEFICIARIO = ObtenerConsecutivoPensionBeneficiario();
            // The incoming object uses 0 for empty numeric fields and "NA" for empty text fields
            // in the representative data. Both are turned into null before the insert. For
            // example, RPTECODCIUDAD 0 is stored as null, and RPTEEMAIL "NA" is stored as null.
            pensionBeneficiario.RPTECODTIPODOCUMENTO = pensionBeneficiario.RPTECODTIPODOCUMENTO == 0 ? null : pensionBeneficiario.RPTECODTIPODOCUMENTO;
            pensionBeneficiario.RPTENUMDOCUMENTO = pensionBeneficiario.RPTENUMDOCUMENTO != "NA" ? pensionBeneficiario.RPTENUMDOCUMENTO : null;
            pensionBeneficiario.RPTENOMBRECOMPLETO = pensionBeneficiario.RPTENOMBRECOMPLETO != "NA" ? pensionBeneficiario.RPTENOMBRECOMPLETO : null;
            pensionBeneficiario.RPTEAPELLIDO1 = pensionBeneficiario.RPTEAPELLIDO1 != "NA" ? pensionBeneficiario.RPTEAPELLIDO1 : null;
            pensionBeneficiario.RPTEAPELLIDO2 = pensionBeneficiario.RPTEAPELLIDO2 != "NA" ? pensionBeneficiario.RPTEAPELLIDO2 : null;
            pensionBeneficiario.RPTENOMBRE1 = pensionBeneficiario.RPTENOMBRE1 != "NA" ? pensionBeneficiario.RPTENOMBRE1 : null;
            pensionBeneficiario.RPTENOMBRE2 = pensionBeneficiario.RPTENOMBRE2 != "NA" ? pensionBeneficiario.RPTENOMBRE2 : null;
            pensionBeneficiario.RPTEDIRECCION = pensionBeneficiario.RPTEDIRECCION != "NA" ? pensionBeneficiario.RPTEDIRECCION : null;
            pensionBeneficiario.RPTECODCIUDAD = pensionBeneficiario.RPTECODCIUDAD == 0 ? null : pensionBeneficiario.RPTECODCIUDAD;
            pensionBeneficiario.RPTETELEFONO = pensionBeneficiario.RPTETELEFONO != "NA" ? pensionBeneficiario.RPTETELEFONO : null;
            pensionBeneficiario.RPTEEMAIL = pensionBeneficiario.RPTEEMAIL != "NA" ? pensionBeneficiario.RPTEEMAIL : null;
            pensionBeneficiario.RPTERELACION = pensionBeneficiario.RPTERELACION != "NA" ? pensionBeneficiario.RPTERELACION : null;
            pensionBeneficiario.RPTENUMTARJETAPROFESIONAL = pensionBeneficiario.RPTENUMTARJETAPROFESIONAL == 0 ? null : pensionBeneficiario.RPTENUMTARJETAPROFESIONAL;

            _contexto.PensionBeneficiario.Add(pensionBeneficiario);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Next key is the largest stored value plus one: an empty table gives 1, and a largest key
        /// of 41 gives 42.
        /// </summary>
        public decimal ObtenerConsecutivoPensionBeneficiario()
        {
            decimal CODPENSIONBENEFICIARIO = 0;
            // Max on an empty set cannot return a value, so the empty case is checked first.
            if (_contexto.PensionBeneficiario.Any())
                CODPENSIONBENEFICIARIO = _contexto.PensionBeneficiario.Max(x => x.CODPENSIONBENEFICIARIO);

            return CODPENSIONBENEFICIARIO + 1;
        }

        public void EliminarPensionBeneficiario(decimal codPensionBeneficiario)
        {
            var modelo = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);

            _contexto.PensionBeneficiario.Remove(modelo);

            _contexto.SaveChanges();
        }

        public PensionBeneficiario SeleccionarPensionBeneficiario(decimal codPensionBeneficiario)
        {
            var modelo = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);
            return modelo;
        }

        public List<PensionBeneficiario> SeleccionarListaBeneficiario(decimal codPrestacion)
        {
            var lista = _contexto.PensionBeneficiario.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            return lista;
        }

        public DateTime? ObtenerFechaPosesion(decimal codPrestacion)
        {
            // The setting is a comma-separated list of method codes parsed as decimals, so "1,3"
            // gives [1, 3]. decimal.Parse throws on any entry that is not numeric.
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2").Split(',').Select(decimal.Parse).ToList();
            var prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            // Among the employee's work links whose vacation method is in the list, the one with
            // the latest company start date gives the possession date.
            var vinculacion = _contexto.Vinculacion_MPP.Where(x => metodosVacaciones.Contains(x.CODVACACIONESMETODO))
                .OrderByDescending(x => x.FECHAINGRESOEMPRESA)
                .FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);

            return vinculacion?.POSESIONFECHA;
        }

        public DateTime? ObtenerFechaRetiro(decimal codPrestacion)
        {
            var metodosVacaciones = Motor.LeerConfiguracion2("CODMETVACVINLISTA", "2").Split(',').Select(decimal.Parse).ToList();
            var prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            // Same choice of link as in ObtenerFechaPosesion, with the employee filter applied
            // first.
            var vinculacion = _contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO== prestacion.CODEMPLEADO).Where(x => metodosVacaciones.Contains(x.CODVACACIONESMETODO))
                .OrderByDescending(x => x.FECHAINGRESOEMPRESA)
                .FirstOrDefault();

            // A retirement date counts only when the retirement is confirmed with 'S'. Otherwise
            // the method returns null, even if a date is stored.
            if (vinculacion == null || vinculacion.RETIROCONFIRMADO != 'S') return null;

            return vinculacion.RETIROFECHA;
        }

        /// <summary>
        /// Régimen de pensión con que quedó la solicitud más reciente del empleado que lo tiene; null si ninguna
        /// </summary>
        public string ObtenerRegimenPension(decimal codEmpleado)
        {
            return _contexto.PrestacionInfo_MPE.Where(x => x.CODEMPLEADO == codEmpleado && x.REGIMENPENSION != null)
                .OrderByDescending(x => x.CODPRESTACION)
                .Select(x => x.REGIMENPENSION)
                .FirstOrDefault();
        }

        public string ObtenerCodigoDane(string codDependencia)
        {
            // The join uses the governing dependency when DG has one and falls back to the
            // dependency itself. So a row with CODDEPENDENCIAGOBIERNA null yields the CODALTERNO
            // of codDependencia's own record. With no match the result is null.
            var codMunicipio = (from DG in _contexto.DependenciaGobiernaXTipo
                                join D in _contexto.Dependencia_MPE on (DG.CODDEPENDENCIAGOBIERNA ?? DG.CODDEPENDENCIA) equals D.CODDEPENDENCIA
                                where DG.CODDEPENDENCIA == codDependencia
                                select D.CODALTERNO).FirstOrDefault();

            return codMunicipio;
        }

        public PensionSustitucion_MPE ObtenerPensionSustitucion(decimal codPrestacion)
        {
            var modelo = _contexto.PensionSustitucion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            return modelo;
        }

        public PensionMesada_MPE ObtenerPensionMesadaHerederos(decimal codPrestacion)
        {
            var modelo = _contexto.PensionMesada_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            return modelo;
        }

        public List<PensionBeneficiarioControl_MPE> SeleccionarPensionBeneficiarioControlLista()
        {
            // The control rows are returned sorted by ORDEN.
            var lista = _contexto.PensionBeneficiarioControl_MPE.OrderBy(x => x.ORDEN).ToList();

            return lista;
        }


    }
}
