using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;


#endif // UNITY_EDITOR

[AddComponentMenu("NodeSystem/DialogueNode")]
public class DialogueNode : NodeBase {

    public DialogueNode_DataClass persian;
    public DialogueNode_DataClass english;
    public bool typingMode;
    public VariableNode narrator;

    public override void Process() {
        isWorking = true;

        StartCoroutine("_Process");
    }

    IEnumerator _Process() {
        yield return true;
        yield return new WaitForEndOfFrame();
        float t = 0;
        Actor narrator = null;
        if (this.narrator && this.narrator._object) {
            narrator = this.narrator._object.GetComponent<Actor>();
        }

        if (persian.audio != null) {
            t = persian.audio.length;
            Audio_DialogueManager.P.PlayDialogue(persian.audio);
        }

        if (HUD_Dialogue.P != null) {
            yield return new WaitForSeconds(HUD_Dialogue.P.ShowText(persian.text, typingMode, persian.alignment, persian.font, persian.size, Color.white, narrator, t));
        }

        yield return true;
        EndProcess(false);
    }

}

[Serializable]
public class DialogueNode_DataClass
{
    public string text;
    public AudioClip audio;
    public Font font;
    public int size = 60;
    public TextAnchor alignment = TextAnchor.MiddleCenter;
}
