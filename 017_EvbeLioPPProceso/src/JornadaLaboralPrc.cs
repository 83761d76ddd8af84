/*
 * Manages working-day records that have a start date, an optional end date, a description and
 * hours, and builds the dropdown lists for their forms. Each method opens its own JornadaLaboralBD
 * on the shared Motor and disposes it before returning. Insertar chains the others: it validates
 * the new record and finds the record in force through ValidarVigencia. It closes that record by
 * ending it the day before the new start and marking it "H", saves it through Actualizar, and then
 * inserts the new one.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace EvbeLio.PP.Proceso
{
    public class JornadaLaboralPrc : BasePrc
    {
        public JornadaLaboralPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Returns the data layer's Filtro result as is; the null starting value is always replaced
        /// inside the using block.
        /// </summary>
        public List<JornadaLaboral_MPP> Filtrar(JornadaLaboralFiltro Modelo)
        {
            List<JornadaLaboral_MPP> jornadaLaboralList = (List<JornadaLaboral_MPP>)null;
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
                jornadaLaboralList = jornadaLaboralBd.Filtro(Modelo);
            return jornadaLaboralList;
        }

        public JornadaLaboralFiltro Seleccionar(JornadaLaboralFiltro Modelo)
        {
            JornadaLaboralFiltro jornadaLaboralFiltro = (JornadaLaboralFiltro)null;
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
                jornadaLaboralFiltro = jornadaLaboralBd.Seleccionar(Modelo);
            return jornadaLaboralFiltro;
        }

        public void Insertar(JornadaLaboral_MPP Modelo)
        {
            // The new record is validated before the one in force is closed, so a rejected record
            // leaves the current schedule as it was.
            this.ValidarInsertar(Modelo);
            // The closing end date is one day before the new start; for example, a new start on
            // the 15th ends the current record on the 14th. Actualizar re-runs ValidarInsertar on
            // the closed record. So a new start on or before the current record's own start gives
            // an end date earlier than that start and throws, and the new record is not inserted.
            JornadaLaboral_MPP Model = this.ValidarVigencia(Modelo);
            if (Model != null)
            {
                Model.FECHAFIN = new DateTime?(Modelo.FECHAINI.AddDays(-1.0));
                // "H" is the same code ListaEstado offers as Histórico.
                Model.ESTADO = "H";
                this.Actualizar(Model);
            }
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
                jornadaLaboralBd.Insertar(Modelo);
        }

        public JornadaLaboral_MPP Actualizar(JornadaLaboral_MPP Modelo)
        {
            // Updates follow the same rules as inserts, and this includes records closed by
            // Insertar.
            this.ValidarInsertar(Modelo);
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
                jornadaLaboralBd.Actualizar(Modelo);
            return Modelo;
        }

        public bool Eliminar(JornadaLaboralFiltro Modelo)
        {
            // The record is re-read by the filter, so a missing match returns false instead of
            // deleting. The delete then uses only CODJORNADALABORAL from the stored row, and
            // .Value throws InvalidOperationException if that row has no code.
            this.ValidarEliminar(Modelo);
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
            {
                Modelo = jornadaLaboralBd.Seleccionar(Modelo);
                if (Modelo == null)
                    return false;
                jornadaLaboralBd.Eliminar(new JornadaLaboral_MPP()
                {
                    CODJORNADALABORAL = Modelo.CODJORNADALABORAL.Value
                });
                return true;
            }
        }

        public void ValidarEliminar(JornadaLaboralFiltro Modelo)
        {
        }

        /// <summary>
        /// Checks run in order and the first failure throws. FECHAINI must differ from
        /// DateTime.MinValue, the default of an unset DateTime. FECHAFIN may be null; otherwise it
        /// must not be earlier than FECHAINI, though equal dates pass. The description must not be
        /// blank, and HORAS must not equal zero.
        /// </summary>
        public void ValidarInsertar(JornadaLaboral_MPP Modelo)
        {
            DateTime fechaini = Modelo.FECHAINI;
            if (fechaini.Equals(DateTime.MinValue))
                throw new ApplicationException("Fecha inicial no válida.");
            fechaini = Modelo.FECHAINI;
            DateTime? fechafin1 = Modelo.FECHAFIN;
            if ((fechafin1.HasValue ? (fechaini > fechafin1.GetValueOrDefault() ? 1 : 0) : 0) != 0)
                throw new ApplicationException("La fecha inicial no puede ser mayor que la fecha final.");
            if (string.IsNullOrWhiteSpace(Modelo.JORNADALABORAL))
                throw new ApplicationException("La descripcion de la jornada laboral es obligatoria.");
            if (Modelo.HORAS.Equals(new Decimal(0)))
                throw new ApplicationException("El número de horas debe ser mayor a cero.");
        }

        /// <summary>
        /// A "(Seleccione)" item with an empty Value comes first, so a form left on it posts an
        /// empty string instead of a code. The data layer's rows follow in the order returned.
        /// </summary>
        public List<SelectListItem> ListaTurno()
        {
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
            {
                List<SelectListItem> selectListItemList = new List<SelectListItem>();
                List<Turno_MPP> turnoMppList = jornadaLaboralBd.ObtenerTurno();
                selectListItemList.Add(new SelectListItem()
                {
                    Value = "",
                    Text = "(Seleccione)"
                });
                foreach (Turno_MPP turnoMpp in turnoMppList)
                {
                    selectListItemList.Add(new SelectListItem()
                    {
                        Value = turnoMpp.CODTURNO.ToString(),
                        Text = turnoMpp.TURNO
                    });
                }
                return selectListItemList;
            }
        }

        public List<SelectListItem> ListaCargoTipo()
        {
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
            {
                List<SelectListItem> selectListItemList = new List<SelectListItem>();
                List<CargoTipo_MPP> cargoTipoMppList = jornadaLaboralBd.ObtenerCargoTipo();
                selectListItemList.Add(new SelectListItem()
                {
                    Value = "",
                    Text = "(Seleccione)"
                });
                foreach (CargoTipo_MPP cargoTipoMpp in cargoTipoMppList)
                {
                    selectListItemList.Add(new SelectListItem()
                    {
                        Value = cargoTipoMpp.CODCARGOTIPO.ToString(),
                        Text = cargoTipoMpp.CARGOTIPO
                    });
                }
                return selectListItemList;
            }
        }

        /// <summary>
        /// The options are fixed, "A" for Activo and "H" for Histórico, and are not read from the
        /// database.
        /// </summary>
        public List<SelectListItem> ListaEstado()
        {
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
            {
                List<SelectListItem> selectListItemList = new List<SelectListItem>();
                selectListItemList.Add(new SelectListItem()
                {
                    Value = "",
                    Text = "(Seleccione)"
                });
                selectListItemList.Add(new SelectListItem()
                {
                    Value = "A",
                    Text = "Activo"
                });
                selectListItemList.Add(new SelectListItem()
                {
                    Value = "H",
                    Text = "Histórico"
                });
                return selectListItemList;
            }
        }

        /// <summary>
        /// Returns what SeleccionarPorVigencia finds for the model, or null when nothing matches;
        /// Insertar treats a non-null result as the record to close.
        /// </summary>
        public JornadaLaboral_MPP ValidarVigencia(JornadaLaboral_MPP Modelo)
        {
            JornadaLaboral_MPP jornadaLaboralMpp = (JornadaLaboral_MPP)null;
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
            {
                JornadaLaboral_MPP laboralByVigencia = jornadaLaboralBd.SeleccionarPorVigencia(Modelo);
                if (laboralByVigencia != null)
                {
                    jornadaLaboralMpp = laboralByVigencia;
                }
            }
            return jornadaLaboralMpp;
        }

        /// <summary>
        /// Same pattern as ListaTurno, with CODMEDIDATIEMPOPH as the value and MEDIDATIEMPOPH as
        /// the text.
        /// </summary>
        public List<SelectListItem> ListaMedidaTiempo()
        {
            using (JornadaLaboralBD jornadaLaboralBd = new JornadaLaboralBD(Motor))
            {
                List<SelectListItem> selectListItemList = new List<SelectListItem>();
                List<MedidaTiempoPH_MPP> medidaTiempoPhMppList = jornadaLaboralBd.ObtenerMedidaTiempo();
                selectListItemList.Add(new SelectListItem()
                {
                    Value = "",
                    Text = "(Seleccione)"
                });
                foreach (MedidaTiempoPH_MPP medidaTiempoPhMpp in medidaTiempoPhMppList)
                {
                    selectListItemList.Add(new SelectListItem()
                    {
                        Value = medidaTiempoPhMpp.CODMEDIDATIEMPOPH.ToString(),
                        Text = medidaTiempoPhMpp.MEDIDATIEMPOPH
                    });
                }
                return selectListItemList;
            }
        }
    }
}
