using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class GrupoRiesgoLsSel : LsSel
    {
        public GrupoRiesgoLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "GrupoRiesgo_TPP", "CodGrupoRiesgo", "GrupoRiesgo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }

    }

    /// <summary>
    /// Clase GrupoRiesgoLsSelEsqFrecSuc desde Interfaz hasta SP, Segun el esquema que retorne la condicion
    /// </summary>
    public class GrupoRiesgoLsSelEsqFrecSuc : LsSel
    {
        /// <summary>
        /// Condicion is placed inside IN (...), so it must be a non-empty comma list of risk group
        /// codes.
        /// </summary>
        public GrupoRiesgoLsSelEsqFrecSuc(Motor MotorBD, Boolean AgregarItemTodo, string Condicion)
            : base(MotorBD, "GrupoRiesgo_TPP", "CodGrupoRiesgo", "GrupoRiesgo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            this.Condicion = "CodGrupoRiesgo in (" + Condicion + ")";
        }
    }
}
