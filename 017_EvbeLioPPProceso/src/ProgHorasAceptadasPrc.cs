using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Thin process layer over ProgHorasAceptadasBD. Each method opens its own BD object on the
    /// shared Motor and disposes it before returning.
    /// </summary>
    public class ProgHorasAceptadasPrc : BasePrc
    {
        public ProgHorasAceptadasPrc(Motor MotorBD) : base(MotorBD)
        { }

        /// <summary>
        /// Obtiene la lista de programación de horas aceptadas
        /// </summary>
        /// <example>
        ///  PP.Modelo.ProgHorasAceptadasFiltro objModelo = new PPModelo.ProgHorasAceptadasFiltro()
        ///  {
        ///  };
        ///  List lstResultado = new PPProceso.ProgHorasAceptadasPrc().Filtrar(objModelo);
        /// </example>
        public List<ProgHorasAceptadas_MPP> Filtrar(ProgHorasAceptadasFiltro Modelo)
        {
            List<ProgHorasAceptadas_MPP> lstResultado = null;
            using (ProgHorasAceptadasBD objBD = new ProgHorasAceptadasBD(Motor))
            {
                lstResultado = objBD.Filtro(Modelo);
            }
            return lstResultado;
        }

        /// <summary>
        /// Obtiene la programación de horas aceptadas 
        /// </summary>
        /// <example>
        ///  PP.Modelo.ProgHorasAceptadasFiltro objModelo = new PPModelo.ProgHorasAceptadasFiltro()
        ///  {
        ///  };
        ///  PPModelo.ProgHorasAceptadasFiltro objResultado = new PPProceso.ProgHorasAceptadasPrc().Seleccionar(objModelo);
        /// </example>
        public ProgHorasAceptadasFiltro Seleccionar(ProgHorasAceptadasFiltro Modelo)
        {
            ProgHorasAceptadasFiltro objResultado = null;
            using (ProgHorasAceptadasBD objBD = new ProgHorasAceptadasBD(Motor))
            {
                objResultado = objBD.Seleccionar(Modelo);
            }
            return objResultado;
        }

        /// <summary>
        /// Inserta la programación de horas aceptadas
        /// </summary>
        public void Insertar(ProgHorasAceptadas_MPP Model)
        {
            using (ProgHorasAceptadasBD objBD = new ProgHorasAceptadasBD(Motor))
            {
                // The registration time is always set here from the server's local clock,
                // overwriting any value the caller supplied.
                Model.FECHAREGISTRO = System.DateTime.Now;
                objBD.Insertar(Model);
            }
        }

        /// <summary>
        /// Actualiza la programación de horas aceptadas
        /// </summary>
        public ProgHorasAceptadas_MPP Actualizar(ProgHorasAceptadas_MPP Modelo)
        {
            using (ProgHorasAceptadasBD objBD = new ProgHorasAceptadasBD(Motor))
            {
                objBD.Actualizar(Modelo);
            }
            // The same instance passed in is returned; nothing reloads it after the update.
            return Modelo;
        }

        /// <summary>
        /// Eliminar la programación de horas aceptadas
        /// </summary>
        public bool Eliminar(ProgHorasAceptadasFiltro Modelo)
        {
            using (ProgHorasAceptadasBD objBD = new ProgHorasAceptadasBD(Motor))
            {
                // The record is re-read first so the delete uses the stored key. If nothing
                // matches, false is returned and nothing is deleted.
                Modelo = objBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                // Eliminar
                objBD.Eliminar(new ProgHorasAceptadas_MPP()
                {
                    CODPROGHORAACEPTADA = Modelo.CODPROGHORAACEPTADA
                });
                return true;
            }
        }
    }
}
