/*
 * Pairs two paths, Path and NPath, with integer sizes Size and NSize.
 */
using System;

namespace PhotoR.MyClasses.EstruturasDados
{
    public class SelectedFoto
    {
        public String Path { get; set; }
        public String NPath { get; set; }
        public int Size { get; set; }
        public int NSize { get; set; }

    }
}
