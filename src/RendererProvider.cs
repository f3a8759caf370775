/*
 * Contract for supplying renderers, separately for the local object and for its whole assembly.
 */
using UnityEngine;

public interface RendererProvider
{
    Renderer[] GetLocalRenderers();

    Renderer[] GetAssemblyRenderers();
}
