/*
 * Collects the text shapes on a page in traversal order, descending recursively into groups so
 * that text nested at any depth is returned in one flat list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace Tellevio.CorelDraw.Base {
    public static class CorelDrawShapes {
        private const int TextShapeType = 6;
        private const int GroupShapeType = 7;

        public static List<object> TextShapes(object page) {
            List<object> l = new List<object>();
            dynamic shapes = ((dynamic)page).Shapes;
            // The shape collection is read one-based, so the index runs from 1 through Count
            // inclusive.
            for (int i = 1; i <= shapes.Count; i++) {
                Visit(shapes[i], l);
            }
            return l;
        }

        private static void Visit(dynamic shape, List<object> result) {
            int type = (int)shape.Type;
            if (type == TextShapeType) {
                result.Add(shape);
            } else {
                // A group recurses into its children, appending to the same list; all other shape
                // types are skipped.
                if (type == GroupShapeType) {
                    dynamic children = shape.Shapes;
                    for (int i = 1; i <= children.Count; i++) {
                        Visit(children[i], result);
                    }
                }
            }
        }
    }
}
