/*
 * Builds a three-level tree of job positions from lists loaded once in the constructor: types,
 * then positions, then company positions. The constructor fills the lists through a CargoMatrizBD
 * that is disposed right after loading. CargarArbol maps each type and calls ObtenerCargos, which
 * in turn calls ObtenerCargosEmpresa, so children are attached by matching parent codes.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.CL.Proceso
{
    public class CargoMatrizPrc : BasePrc
    {
        /// <summary>
        /// Holds three lists by index: 0 types, 1 positions, 2 company positions; the casts below
        /// depend on that order.
        /// </summary>
        private List<object> Cargos;
        private List<CargoMatriz_MPP> Matriz;

        public CargoMatrizPrc(Motor MotorBD):base(MotorBD)
        {
            using (CargoMatrizBD cm = new CargoMatrizBD(Motor))
            {
                this.Cargos = cm.CargarArbol();
                this.Matriz = cm.CargarCargoMatriz();
            }
        }
        public List<CargoArbolE> CargarArbol()
        {
            // Each type node builds its children as it is created, so the whole tree exists once
            // ToList runs.
            var arbol = from x in (List<CargoTipo_MPP>)Cargos[0]
                        select new CargoArbolE
                        {
                            id = x.CODCARGOTIPO,
                            text = x.CARGOTIPO,
                            population = "",
                            flagUrl = "",
                            @checked = true,
                            hasChildren = true,
                            children = ObtenerCargos(x.CODCARGOTIPO)
                        };
            return arbol.ToList();
        }

        public List<CargoArbolE> ObtenerCargos(String CodCargoTipo)
        {
            // Keeps only positions whose CODCARGOTIPO equals the given type code; with no match
            // the type gets an empty list, though hasChildren stays true.
            var Cargo = from x in (List<Cargo_MPP>)Cargos[1]
                        where x.CODCARGOTIPO == CodCargoTipo
                        select new CargoArbolE
                        {
                            id = x.CODCARGO,
                            text = x.CARGO,
                            population = "",
                            flagUrl = "",
                            @checked = true,
                            hasChildren = true,
                            children = ObtenerCargosEmpresa(x.CODCARGO)
                        };

            return Cargo.ToList();
        }

        public List<CargoArbolE> ObtenerCargosEmpresa(String CodCargo)
        {
            var Cargo = from x in (List<CargoEmpresa_MPP>)Cargos[2]
                        where x.CODCARGO == CodCargo
                        select new CargoArbolE
                        {
                            // Company positions are leaves, with hasChildren false and children
                            // null rather than an empty list.
                            id = x.CODCARGOEMPRESA,
                            text = x.CARGOEMPRESA,
                            population = "",
                            flagUrl = "",
                            @checked = true,
                            hasChildren = false,
                            children = null
                        };

            return Cargo.ToList();
        }
    }
}
