/*
 * Handles normative schedule records: it validates input, passes reads and writes to
 * HorarioNormativoBD and builds drop-down lists for the UI. Each method creates its own
 * HorarioNormativoBD on the shared Motor and disposes it in a using block. Insertar first checks
 * the model with ValidarInsertar. It then asks ValidarVigencia for the record currently in force
 * and, when one exists, closes it as historic the day before the new start, and only then inserts
 * the new record. Actualizar reuses the same checks, so a record marked historic can no longer be
 * edited.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    public class HorarioNormativoPrc : BasePrc
    {
        /// <summary>
        /// The Motor is kept by BasePrc, and every BD object opened in this class is built from it,
        /// so all calls share one database engine.
        /// </summary>
        public HorarioNormativoPrc(Motor MotorBD) : base(MotorBD)
        { }

        /// <summary>
        /// Obtiene la lista de horario normativo
        /// </summary>
        /// <example>
        ///  PP.Modelo.HorarioNormativoFiltro objModelo = new PPModelo.HorarioNormativoFiltro()
        ///  {
        ///  };
        ///  List lstResultado = new PPProceso.HorarioNormativoPrc().Filtrar(objModelo);
        /// </example>
        public List<HorarioNormativo_MPP> Filtrar(HorarioNormativoFiltro Modelo)
        {
            // The result is whatever HorarioNormativoBD.Filtro returns; no filtering or
            // post-processing happens here.
            List<HorarioNormativo_MPP> lstResultado = null;
            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {
                lstResultado = objBD.Filtro(Modelo);
            }
            return lstResultado;
        }

        /// <summary>
        /// Obtiene el horario normativo 
        /// </summary>
        /// <example>
        ///  PP.Modelo.HorarioNormativoFiltro objModelo = new PPModelo.HorarioNormativoFiltro()
        ///  {
        ///  };
        ///  PPModelo.HorarioNormativoFiltro objResultado = new PPProceso.HorarioNormativoPrc().Seleccionar(objModelo);
        /// </example>
        public HorarioNormativoFiltro Seleccionar(HorarioNormativoFiltro Modelo)
        {
            HorarioNormativoFiltro objResultado = null;
            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {
                objResultado = objBD.Seleccionar(Modelo);
            }
            return objResultado;
        }

        /// <summary>
        /// Inserta el horario normativo y registra en historial
        /// </summary>
        public void Insertar(HorarioNormativo_MPP Modelo)
        {
            ValidarInsertar(Modelo);
            // Looks up the record in force for the new record's period; null means there is
            // nothing to close before inserting.
            HorarioNormativo_MPP objHor = ValidarVigencia(Modelo);
            
            if (objHor != null)
            {
                // Ends the previous period the day before the new one starts and marks it historic
                // (H). For example, a new start on day 15 ends the old record on day 14.
                objHor.FECHAFIN = Modelo.FECHAINI.AddDays(-1);
                objHor.ESTADO = "H";
                using (HorarioNormativoBD objBDHor = new HorarioNormativoBD(Motor))
                {
                    // This write goes through the BD object directly, not through Actualizar,
                    // because ValidarInsertar rejects any model whose ESTADO is "H".
                    objBDHor.Actualizar(objHor);
                }
            }
            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {                
                objBD.Insertar(Modelo);
            }
        }

        /// <summary>
        /// Actualiza el horario normativo
        /// </summary>
        public HorarioNormativo_MPP Actualizar(HorarioNormativo_MPP Modelo)
        {
            // Applies the same rules as insertion; this is where an update to a historic record is
            // refused.
            ValidarInsertar(Modelo);

            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {
                objBD.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// Eliminar el horario normativo
        /// </summary>
        public bool Eliminar(HorarioNormativoFiltro Modelo)
        {
            ValidarEliminar(Modelo);

            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {
                // Reloads the record so that a missing one returns false instead of being deleted.
                // The delete then uses only the code of the loaded record.
                Modelo = objBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                // Eliminar
                objBD.Eliminar(new HorarioNormativo_MPP()
                {
                    CODHORARIONORMATIVO = Modelo.CODHORARIONORMATIVO.Value                    
                });
                return true;
            }
        }

        public void ValidarEliminar(HorarioNormativoFiltro Modelo)
        {
        }

        /// <summary>
        /// Validaciones para la inserccion de horario normativo
        /// </summary>
        public void ValidarInsertar(HorarioNormativo_MPP Modelo)
        {
            // The end date is optional, but when it is present it must not precede the start. For
            // example, start day 10 with end day 9 throws, while equal dates pass.
            if(Modelo.FECHAFIN != null)
            {
                if ((Modelo.FECHAINI) > Convert.ToDateTime(Modelo.FECHAFIN))
                {           
                    throw new ApplicationException("La fecha inicial no puede ser mayor que la fecha final.");
                }                
            }

            if (string.IsNullOrWhiteSpace(Modelo.HORARIONORMATIVO))
            {
                throw new ApplicationException("La descripcion del horario es obligatoria.");
            }

            // Zero means no journey type was chosen.
            if (Modelo.CODTIPOJORNADA == 0)
            {
                throw new ApplicationException("El tipo de jornada es obligatorio.");
            }

            if (string.IsNullOrWhiteSpace(Modelo.CODCARGOTIPO))
            {
                throw new ApplicationException("El cargo tipo es obligatorio.");
            }

            // Records closed by Insertar carry "H" and therefore become read-only through this
            // check.
            if (Modelo.ESTADO == "H")
            {
                throw new ApplicationException("El registro no puede ser modificado. Se encuentra en estado histórico.");
            }
        }

        /// <summary>
        /// Builds two-digit options from 0 to cantidad-1. For example, cantidad 3 gives a
        /// preselected blank entry followed by 00, 01 and 02, whose values stay unpadded (0, 1, 2).
        /// A cantidad of zero or less leaves only the blank entry.
        /// </summary>
        public List<SelectListItem> CargarTiempo(int cantidad)
        {
            List<SelectListItem> lstItem = new List<SelectListItem>();
            lstItem.Add(new SelectListItem { Value = "", Text = "(Seleccione)", Selected = true });
            for (int i = 0; i < cantidad; i++)
            {
                SelectListItem obj = new SelectListItem();
                obj.Value = i.ToString();
                obj.Text = i.ToString().PadLeft(2, '0');
                lstItem.Add(obj);
            }
            return lstItem;
        }

        public List<SelectListItem> ListaEstado()
        {
            using (JornadaLaboralBD objBD = new JornadaLaboralBD(Motor))
            {
                List<SelectListItem> lstItem = new List<SelectListItem>();
                lstItem.Add(new SelectListItem() { Value = "", Text = "(Seleccione)" });
                // A and H are the only states offered; H matches the historic check in
                // ValidarInsertar.
                lstItem.Add(new SelectListItem() { Value = "A", Text = "Activo" });
                lstItem.Add(new SelectListItem() { Value = "H", Text = "Histórico" });
                return lstItem;
            }
        }

        /// <summary>
        /// Carga la lista de tipo de jornada
        /// </summary>
        public List<SelectListItem> ListaTipoJornada()
        {
            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {
                List<SelectListItem> lstItem = new List<SelectListItem>();
                List<TipoJornada_MPP> lstResultado = objBD.ObtenerTipoJornada();
                // The blank placeholder comes first, then one item per journey type, with its code
                // as the value and its name as the text.
                lstItem.Add(new SelectListItem() { Value = "", Text = "(Seleccione)" });
                foreach (TipoJornada_MPP mod in lstResultado)
                {
                    lstItem.Add(new SelectListItem() { Value = mod.CODTIPOJORNADA.ToString(), Text = mod.TIPOJORNADA });
                }
                return lstItem;
            }
        }

        public HorarioNormativo_MPP ValidarVigencia(HorarioNormativo_MPP Modelo)
        {
            HorarioNormativo_MPP objResultado = null;
            using (HorarioNormativoBD objBD = new HorarioNormativoBD(Motor))
            {
               // The BD result is returned as is; it is null when no record is in force.
               HorarioNormativo_MPP PostEv = objBD.SeleccionarPorVigencia(Modelo);
                if(PostEv != null)
                { 
                    objResultado = PostEv;
                }
            }
            return objResultado;
        }
    }
}
