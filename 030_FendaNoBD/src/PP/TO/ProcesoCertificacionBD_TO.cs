/*
 * Runs read-only lookups for the certification process: process steps, the actions tied to a step
 * and its state, entities, connections and number aliases. The constructor takes the shared
 * contexts from the motor once, and every query method except ExisteProcesoCesantias reads through
 * one of them. ExisteProcesoCesantias opens its own context from the connection string it is given
 * and disposes it when done. The methods keep no state between calls, so they can be called in any
 * order.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore.SqlServer;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using AliasNumeroDet_MH_TO = FendaNo.Modelo.PE.TO.AliasNumeroDet_MH_TO;


namespace FendaNo.BD.PP.TO
{
    public partial class ProcesoCertificacionBD_TO : BaseBD
    {
        BDContextoCertificacion_TO _contexto;
        PPContexto_TO _contextoExterno;
        CertificacionContexto _ceContexto;
        PEContexto _peContexto;
        public IDbContextTransaction Transaction { get; set; }

        /// <summary>
        /// Captures the motor's contexts once, so later changes to the motor's properties do not
        /// reach this instance.
        /// </summary>
        public ProcesoCertificacionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoCertificacion_TO;
            _contextoExterno = motor.PPContexto_TO;
            _ceContexto = motor.CertificacionContexto;
            _peContexto = motor.PEContexto;
        }

        public bool ExisteProcesoCesantias(decimal codEmpleado, string cadenaConexion)
        {
            // A fresh context per call lets the check run against a database other than the
            // motor's; the using block releases it even if the query throws.
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // True when any process row is at step 1 with state 1 or 3 and belongs to one of
                // the employee's benefit records; an employee with no benefit records yields
                // false.
                return contexto.ProcesoPrestacion_MPE.Any(pp => pp.CODPROCESOPASO == 1 && (pp.CODESTADOPASO == 1 || pp.CODESTADOPASO == 3) && contexto.PrestacionEconomicaP_MPE.Where(pe => pe.CODEMPLEADO == codEmpleado).Select(pe => pe.CODPRESTACIONECONOMICA).Contains(pp.CODPRESTACIONECONOMICA));
            }
        }

        public decimal SeleccionarProceso(decimal codMotivoCert)
        {
            // Precondition: the motive must have a mapping row, because the code reads
            // CODPROCESOCERT from whatever FirstOrDefault returns.
            decimal proceso =_peContexto.ProcesoCertxMotivoCert_MPP
                .FirstOrDefault(x => x.CODMOTIVOCERTIFICACION == codMotivoCert).CODPROCESOCERT;

            return proceso;
        }

        public List<ProcesoPasoCert_MPP> SeleccionarProcesoPasos(decimal codProcesoCert)
        {
            // A step linked twice to the same process comes back twice; no ordering is applied.
            List<ProcesoPasoCert_MPP> pasos = _ceContexto.ProcesoPasoCert_MPP
                .Join(_ceContexto.PasoXProcesoCertificacion_MPP, PP => PP.CODPROCESOPASOCERT, PXP => PXP.CODPROCESOPASOCERT, (PP, PXP) => new { PP, PXP })
                .Where(PXP => PXP.PXP.CODPROCESOCERT == codProcesoCert)
                .Select(PXP => PXP.PP)
                .ToList();
            return pasos;
        }

        public List<ProcesoCertificacion_MPP> SeleccionarProcesoCertificacion(decimal codCertificacion)
        {
            // Rows come back oldest first by FECHA; an unknown certification gives an empty list.
            List<ProcesoCertificacion_MPP> pasos = _ceContexto.ProcesoCertificacion_MPP
                .Where(x => x.CODCERTIFICACION == codCertificacion)
                .OrderBy(x => x.FECHA)
                .ToList();

            return pasos;
        }

        public ProcesoCertificacion_MPP Seleccionar(decimal codProcesoCertificacion)
        {
            // Returns null when no row has this key.
            ProcesoCertificacion_MPP proceso =_ceContexto.ProcesoCertificacion_MPP
                .FirstOrDefault(x => x.CODPROCESOCERTIFICACION == codProcesoCertificacion);

            return proceso;
        }

        public List<Entidad_MH> SeleccionarEntidades()
        {
            return _peContexto.Entidad_MH.ToList();
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _peContexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }

        public List<Conexion_MH> SeleccionarConexiones()
        {
            return _peContexto.Conexion_MH.ToList();
        }

        public ProcesoAccionCert_MPP SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            // Both the step and the state must match; with no match the result is null.
            return _peContexto.ProcesoAccionCert_MPP
                .FirstOrDefault(x => x.CODPROCESOPASOCERT == codProcesoPaso && x.CODESTADOPASOCERT == codEstadoPaso);
        }

        public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            // Reads from the external context, and both the alias code and the entry code must
            // match.
            AliasNumeroDet_MH_TO aliasNumeroDet = _contextoExterno.AliasNumeroDet_MH.
                FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

            return aliasNumeroDet;
        }

        public List<Entidad_MH_TO> SeleccionarEntidadLista()
        {
            return _contextoExterno.Entidad_MH.ToList(); ;
        }
    }
}
