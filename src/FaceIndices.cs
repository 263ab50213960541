using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

// FaceIndices stores the vertex, uv and normal indices of each face
public struct FaceIndices
{
    /// <summary>
    /// Each instance holds the three indices for one corner of a face.
    /// </summary>
    public int vi;  // vertex index
    public int vu;  // uv index
    public int vn;  // normal index
}
