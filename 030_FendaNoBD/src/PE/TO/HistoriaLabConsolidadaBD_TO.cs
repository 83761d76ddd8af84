/*
 * Reads, updates and inserts consolidated labour history rows through the shared PEContexto taken
 * from Motor. Seleccionar finds one row by its code, and Actualizar depends on it to load the
 * tracked row that it overwrites before saving. Insertar computes the next code as the current
 * maximum plus one, then stamps creation and modification audit data from Motor.Certificado before
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PE;
using Dapper;
using Oracle.ManagedDataAccess.Client;

namespace FendaNo.BD.PE.TO
{
    public class HistoriaLabConsolidadaBD_TO : BaseBD
    {
        private readonly HistoriaLabConsolidadaContexto_TO _contexto;
        private readonly FendaNo.BD.Contexto.PEContexto _peContexto;
        /// <summary>
        /// Static, so every instance in the process shares it; Insertar holds it while reading the
        /// maximum code and saving, so inserts made in this process take codes one at a time.
        /// </summary>
        private static readonly object _bloqueoInsertar = new object();

        public HistoriaLabConsolidadaBD_TO(Motor motor) : base(motor)
        {
             _contexto = motor.HistoriaLabConsolidadaContexto_TO;
             _peContexto = motor.PEContexto;
        }

        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
        {
            // Without fechaDesde every row of the employee is returned; with it, a row is kept
            // only if its end lies after fechaDesde, and a row with no FECHAFIN is compared using
            // the current time.
            return _peContexto.HistoriaLabConsolidada_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado && (!fechaDesde.HasValue || (x.FECHAFIN ?? DateTime.Now) > fechaDesde.Value))
                .ToList();
        }
        
        public void Actualizar(HistoriaLabConsolidada_MPP modelo, decimal codHistoriaLabConsolidada)
        {
            // The row must exist, because the fields below are copied onto the tracked entity
            // returned here.
            HistoriaLabConsolidada_MPP updModelo = Seleccionar(codHistoriaLabConsolidada);
            
            updModelo.CODENTIDAD = modelo.CODENTIDAD;
            updModelo.CODEMPLEADO = modelo.CODEMPLEADO;
            updModelo.NUMVINCULACION = modelo.NUMVINCULACION;
            updModelo.VINCULACIONDET = modelo.VINCULACIONDET;
            updModelo.ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION;
            updModelo.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
            updModelo.ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO;
            updModelo.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
            // Status is set to 6 whatever the incoming model holds; creation audit fields are left
            // unchanged.
            updModelo.CODESTADOHISTORIALAB = 6;
            updModelo.CODNOVEDAD = modelo.CODNOVEDAD;
            updModelo.NOVEDAD = modelo.NOVEDAD;
            updModelo.FECHAINI = modelo.FECHAINI;
            updModelo.FECHAFIN = modelo.FECHAFIN;
            updModelo.BASICO = modelo.BASICO;
            updModelo.BASICOENCARGO = modelo.BASICOENCARGO;
            updModelo.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
            updModelo.POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO;
            updModelo.POSESIONNUMERO = modelo.POSESIONNUMERO;
            updModelo.POSESIONFECHA = modelo.POSESIONFECHA;
            updModelo.DIASAUSENCIAS = modelo.DIASAUSENCIAS;
            updModelo.FECHAMODIFICACION = DateTime.Now;
            updModelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            updModelo.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;

            _peContexto.SaveChanges();
        }

        public HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLabConsolidada)
        {
            return _peContexto.HistoriaLabConsolidada_MPP
                .FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada);
        }

        public void Insertar(HistoriaLabConsolidada_MPP modelo)
        {
            lock (_bloqueoInsertar)
            {
                decimal proximoCodigo = 0;
                // On an empty table the code stays 0, so the first row gets 1; with a maximum of
                // 41 the new row gets 42.
                if (_peContexto.HistoriaLabConsolidada_MPP.Any())
                    proximoCodigo = _peContexto.HistoriaLabConsolidada_MPP.Max(x => x.CODHISTORIALABCONSOLIDADA);
                
                modelo.CODHISTORIALABCONSOLIDADA = proximoCodigo + 1;
                modelo.FECHACREACION = DateTime.Now;
                modelo.USUARIOCREACION = Motor.Certificado.Usuario;
                modelo.CODCONEXIONCREACION = Motor.Certificado.Entidad;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                modelo.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;

                _peContexto.HistoriaLabConsolidada_MPP.Add(modelo);
                _peContexto.SaveChanges();
            }
        }
    }
}
