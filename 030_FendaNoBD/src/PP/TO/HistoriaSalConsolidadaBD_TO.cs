/*
 * Handles data access for an employee's consolidated salary-history records through the
 * certification context, built on BaseBD and the shared Motor. Eliminar removes an employee's
 * records, optionally keeping those in excluded states, together with the management rows joined
 * to them, inside one transaction. Insertar assigns the next key and stamps creation and
 * modification audit fields from the Motor certificate. Actualizar loads a row through
 * Seleccionar, copies values from a salary-history model and stamps the modification fields. The
 * remaining methods read rows by employee or by key, or list the history states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using FendaNo.Comun;

namespace FendaNo.BD.PP.TO
{
    public class HistoriaSalConsolidadaBD_TO : BaseBD
    {
        private BDContextoHistoriaSalarialConsolidada_TO _contexto;
        private readonly CertificacionContexto _certificacionContexto;
        public HistoriaSalConsolidadaBD_TO(Motor MotorBD) : base(MotorBD)
        {
            _contexto = MotorBD.BDContextoHistoriaSalarialConsolidada_TO;
            _certificacionContexto = MotorBD.CertificacionContexto;
        }

        /// <summary>
        /// A null or empty estadosExcluir applies no state filter, so every record of the employee
        /// is removed; otherwise records whose state is in the list are kept, along with their
        /// management rows.
        /// </summary>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            // Both deletions below run in this transaction; if either throws, the transaction is
            // disposed without Commit and neither deletion persists.
            using (var transaction = _certificacionContexto.Database.BeginTransaction())
            {
                List<GestionHistoriaSalarial_MPP> gestion;

                if (estadosExcluir != null && estadosExcluir.Any())
                {
                    //Consultar si en gestion historia salarial se encuentra el registro en estado diferente a los excluidos para eliminarlo
                    gestion = _certificacionContexto.HistoriaSalConsolidada_MPP
                        .Join(_certificacionContexto.GestionHistoriaSalarial_MPP,
                        hl => hl.CODHISTORIASALCONSOLIDADA,
                        g => g.CODHISTORIASALCONSOLIDADA,
                        (hl, g) => new { hl, g })
                        .Where(h => h.hl.CODEMPLEADO == codEmpleado &&
                        !estadosExcluir.Contains(h.hl.CODESTADOHISTORIASAL))
                        .Select(h => h.g)
                        .ToList();
                }
                else
                {
                    //Consultar si en gestion historia salarial se encuentra el registro para eliminarlo
                    gestion = _certificacionContexto.HistoriaSalConsolidada_MPP
                         .Join(_certificacionContexto.GestionHistoriaSalarial_MPP,
                         hl => hl.CODHISTORIASALCONSOLIDADA,
                         g => g.CODHISTORIASALCONSOLIDADA,
                         (hl, g) => new { hl, g })
                         .Where(h => h.hl.CODEMPLEADO == codEmpleado)
                         .Select(h => h.g)
                         .ToList();
                }

                // Management rows are removed and saved first, before the consolidated rows they
                // were joined to.
                if (gestion != null && gestion.Any())
                {
                    _certificacionContexto.GestionHistoriaSalarial_MPP.RemoveRange(gestion);

                    _certificacionContexto.SaveChanges();
                }

                IQueryable<HistoriaSalConsolidada_MPP> consulta = _certificacionContexto.HistoriaSalConsolidada_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado);

                // This is the same state filter as the join above, so the consolidated rows
                // removed here are the ones whose management rows were already removed.
                if (estadosExcluir != null && estadosExcluir.Any())
                    consulta = consulta.Where(x => !estadosExcluir.Contains(x.CODESTADOHISTORIASAL));

                List<HistoriaSalConsolidada_MPP> historiasSal = consulta.ToList();

                if (historiasSal != null && historiasSal.Any())
                {
                    _certificacionContexto.HistoriaSalConsolidada_MPP.RemoveRange(historiasSal);

                    _certificacionContexto.SaveChanges();
                }

                transaction.Commit();
            }
        }

        public List<HistoriaSalConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _certificacionContexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        public void Insertar(HistoriaSalConsolidada_MPP modelo)
        {
            // The new key is the current maximum plus one, or 1 when the table is empty; for
            // example, a maximum of 41 gives 42. The Any check is needed because Max over an empty
            // set throws.
            decimal llave = 0;
            if (_certificacionContexto.HistoriaSalConsolidada_MPP!.Any())
                llave = _certificacionContexto.HistoriaSalConsolidada_MPP!.Max(x => x.CODHISTORIASALCONSOLIDADA);

            modelo.CODHISTORIASALCONSOLIDADA = llave + 1;

            modelo.FECHACREACION = DateTime.Now;
            modelo.USUARIOCREACION = Motor.Certificado.Usuario;
            modelo.CODCONEXIONCREACION = Motor.Certificado.Entidad;

            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            modelo.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;

            _certificacionContexto.HistoriaSalConsolidada_MPP!.Add(modelo);
            _certificacionContexto.SaveChanges();
        }

        public void Actualizar(HistoriaSalarial_MPE modelo, decimal codHistoriaSalConsolidada, decimal codEmpleado)
        {
            // The record must exist: Seleccionar returns null for an unknown key, and the first
            // assignment would then throw.
            HistoriaSalConsolidada_MPP certificado = Seleccionar(codHistoriaSalConsolidada);
            certificado.CODENTIDAD = modelo.CODENTIDAD;
            certificado.CODEMPLEADO = codEmpleado;
            certificado.FECHAINI = modelo.FECHAINI;
            certificado.FECHAFIN = modelo.FECHAFIN;
            // NUMVINCULACION is always reset to 0, and a null BASICO is stored as 0, whatever the
            // incoming model holds.
            certificado.NUMVINCULACION = 0;
            certificado.GRADO = modelo.GRADO;
            certificado.CODCONCEPTO = modelo.CODCONCEPTO;
            certificado.CONCEPTO = modelo.CONCEPTO;
            certificado.VALOR = modelo.VALOR;
            certificado.BASICO = modelo.BASICO ?? 0;
            certificado.TIPOCONCEPTO = modelo.TIPOCONCEPTO;
            certificado.TIPO = modelo.TIPO;

            certificado.FECHAMODIFICACION = DateTime.Now;
            certificado.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            certificado.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;

            // Only the modification audit fields are stamped; the creation fields set in Insertar
            // stay as they were.
            _certificacionContexto.SaveChanges();
        }

        public HistoriaSalConsolidada_MPP Seleccionar(decimal codHistoriaSalarialConsolidada)
        {
            // Returns null when no row has that key.
            return _certificacionContexto.HistoriaSalConsolidada_MPP.FirstOrDefault(h => h.CODHISTORIASALCONSOLIDADA == codHistoriaSalarialConsolidada);
        }

        public List<EstadoHistoriaSal_MPP> SeleccionarEstadoLista()
        {
            return _certificacionContexto.EstadoHistoriaSal_MPP.ToList();
        }
    }
}
