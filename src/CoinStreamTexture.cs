using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public abstract class CoinStreamTexture : MonoBehaviour
{
    // =================================
    // PUBLIC
    // =================================

    // Transit to a texture state immediately.
    public void SetTextureState(CoinStreamTextureState state)
    {
        // The texture is treated as four horizontal cells; state N maps to a U offset of N/4, so
        // state 2 gives 0.5.
        Vector2 offset = Vector2.right * (int)state / 4.0f;

        // Set offset.
        renderer.material.mainTextureOffset = offset;

        // Clear blending.
        renderer.material.SetVector("_BlendParams", Vector4.zero);
    }

    // Transit to a texture state over a fade time.
    public IEnumerator SetTextureStateFade(CoinStreamTextureState state, float fadeTime)
    {
        Vector2 offset = Vector2.right * (int)state / 4.0f;
        // Only the difference from the current offset goes to the shader in _BlendParams xy, while
        // w carries blend progress from 0 to 1.
        Vector2 relativeOffset = offset - renderer.material.mainTextureOffset;  // Shader will automatically handle wrapping.
        Vector4 blendParams = new Vector4(relativeOffset.x, relativeOffset.y, 0.0f, 0.0f);

        // Set blend amount over time.
        float animTime = 0.0f;
        // With fadeTime 0, animTime/fadeTime is NaN on the first frame, so the loop runs one frame
        // before the final offset is applied.
        while(animTime <= fadeTime)
        {
            blendParams.w = Mathf.Clamp01(animTime / fadeTime);
            renderer.material.SetVector("_BlendParams", blendParams);
            animTime += Time.deltaTime;
            yield return null;
        }

        // Set offset.
        renderer.material.mainTextureOffset = offset;

        // Clear blending.
        renderer.material.SetVector("_BlendParams", Vector4.zero);
    }
}
