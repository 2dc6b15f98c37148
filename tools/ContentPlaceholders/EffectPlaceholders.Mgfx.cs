using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ContentPlaceholders
{
    /// <summary>
    /// Builds a compiled effect in MonoGame's OpenGL format (MGFX version 10, profile 0): no constant
    /// buffers, one vertex and one pixel shader shared by every pass, the declared parameters, and the
    /// techniques with their passes. The shaders draw nothing: every vertex collapses to one point and
    /// every fragment is transparent black.
    /// </summary>
    public static partial class EffectPlaceholders
    {
        // GLSL 1.10 as MonoGame's OpenGL shaders are written (no #version line).
        const string VertexShader =
            "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n\n" +
            "attribute vec4 vs_v0;\n\n" +
            "void main()\n{\n\tgl_Position = vec4(vs_v0.xyz * 0.0, 1.0);\n}\n";

        const string PixelShader =
            "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n\n" +
            "void main()\n{\n\tgl_FragColor = vec4(0.0, 0.0, 0.0, 0.0);\n}\n";

        // EffectParameterClass and EffectParameterType values.
        const byte ClassScalar = 0, ClassVector = 1, ClassMatrix = 2, ClassObject = 3;
        const byte TypeBool = 1, TypeInt32 = 2, TypeSingle = 3, TypeTexture = 5, TypeTexture2D = 7, TypeTextureCube = 9;

        /// <summary>
        /// Builds the MGFX bytes. parameters: "Name:kind" with kind f (float), b (bool), i (int), v2, v3, v4,
        /// m (4x4 matrix), t (2D texture), tx (any texture), tc (cube texture), optionally followed by
        /// [n] for an array of n elements, or by =x,y,.. for an initial value other than zero. techniques: "Technique" or "Technique:Pass1,Pass2".
        /// </summary>
        static byte[] BuildMgfx(string[] parameters, string[] techniques)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body, Encoding.UTF8);

            // Constant buffers: none; no parameter is fed to the shaders.
            writer.Write(0);

            // Shaders: 0 = vertex, 1 = pixel.
            writer.Write(2);
            WriteShader(writer, true, VertexShader);
            WriteShader(writer, false, PixelShader);

            writer.Write(parameters.Length);
            foreach (string parameter in parameters)
                WriteParameter(writer, parameter);

            writer.Write(techniques.Length);
            foreach (string technique in techniques)
            {
                string[] parts = technique.Split(':');
                writer.Write(parts[0]);
                writer.Write(0); // annotations
                string[] passes = parts.Length > 1 ? parts[1].Split(',') : new[] { "P0" };
                writer.Write(passes.Length);
                foreach (string pass in passes)
                {
                    writer.Write(pass);
                    writer.Write(0); // annotations
                    writer.Write(0); // vertex shader
                    writer.Write(1); // pixel shader
                    writer.Write(false); // blend state
                    writer.Write(false); // depth-stencil state
                    writer.Write(false); // rasterizer state
                }
            }
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Flush();

            byte[] content = body.ToArray();
            MemoryStream result = new MemoryStream();
            BinaryWriter header = new BinaryWriter(result);
            header.Write(Encoding.ASCII.GetBytes("MGFX"));
            header.Write((byte)10);
            header.Write((byte)0);
            // The device caches effects by this key, so it must differ between different effects.
            header.Write(Fnv(content));
            header.Write(content);
            header.Flush();
            return result.ToArray();
        }

        static void WriteShader(BinaryWriter writer, bool vertex, string glsl)
        {
            byte[] code = Encoding.ASCII.GetBytes(glsl);
            writer.Write(vertex);
            writer.Write(code.Length);
            writer.Write(code);
            writer.Write((byte)0); // samplers
            writer.Write((byte)0); // constant buffers
            if (vertex)
            {
                writer.Write((byte)1);
                writer.Write("vs_v0");
                writer.Write((byte)0); // VertexElementUsage.Position
                writer.Write((byte)0); // usage index
                writer.Write((short)0); // location, looked up again at link time
            }
            else
            {
                writer.Write((byte)0);
            }
        }

        static void WriteParameter(BinaryWriter writer, string spec)
        {
            int colon = spec.IndexOf(':');
            string name = spec.Substring(0, colon);
            string kind = spec.Substring(colon + 1);
            float[] initial = null;
            int equals = kind.IndexOf('=');
            if (equals >= 0)
            {
                initial = Array.ConvertAll(kind.Substring(equals + 1).Split(','), v => float.Parse(v, CultureInfo.InvariantCulture));
                kind = kind.Substring(0, equals);
            }
            int elements = 0;
            int bracket = kind.IndexOf('[');
            if (bracket >= 0)
            {
                elements = int.Parse(kind.Substring(bracket + 1, kind.Length - bracket - 2));
                kind = kind.Substring(0, bracket);
            }

            byte parameterClass, parameterType, rows, columns;
            switch (kind)
            {
                case "f": parameterClass = ClassScalar; parameterType = TypeSingle; rows = 1; columns = 1; break;
                case "b": parameterClass = ClassScalar; parameterType = TypeBool; rows = 1; columns = 1; break;
                case "i": parameterClass = ClassScalar; parameterType = TypeInt32; rows = 1; columns = 1; break;
                case "v2": parameterClass = ClassVector; parameterType = TypeSingle; rows = 1; columns = 2; break;
                case "v3": parameterClass = ClassVector; parameterType = TypeSingle; rows = 1; columns = 3; break;
                case "v4": parameterClass = ClassVector; parameterType = TypeSingle; rows = 1; columns = 4; break;
                case "m": parameterClass = ClassMatrix; parameterType = TypeSingle; rows = 4; columns = 4; break;
                case "t": parameterClass = ClassObject; parameterType = TypeTexture2D; rows = 0; columns = 0; break;
                case "tx": parameterClass = ClassObject; parameterType = TypeTexture; rows = 0; columns = 0; break;
                case "tc": parameterClass = ClassObject; parameterType = TypeTextureCube; rows = 0; columns = 0; break;
                default: throw new ArgumentException("unknown parameter kind: " + spec);
            }

            WriteParameter(writer, name, parameterClass, parameterType, rows, columns, elements, initial);
        }

        static void WriteParameter(BinaryWriter writer, string name, byte parameterClass, byte parameterType, byte rows, byte columns, int elements, float[] initial)
        {
            writer.Write(parameterClass);
            writer.Write(parameterType);
            writer.Write(name);
            writer.Write(""); // semantic
            writer.Write(0); // annotations
            writer.Write(rows);
            writer.Write(columns);
            writer.Write(elements);
            for (int i = 0; i < elements; i++)
                WriteParameter(writer, "", parameterClass, parameterType, rows, columns, 0, initial);
            writer.Write(0); // structure members
            if (elements == 0 && parameterType <= TypeSingle)
            {
                for (int i = 0; i < rows * columns; i++)
                    writer.Write(initial != null && i < initial.Length ? initial[i] : 0.0f);
            }
        }

        static int Fnv(byte[] data)
        {
            uint hash = 2166136261;
            foreach (byte b in data)
                hash = (hash ^ b) * 16777619;
            return (int)hash;
        }
    }
}
