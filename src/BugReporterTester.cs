/*
 * Pressing the Menu key starts the bug-report dialog.
 */
using UnityEngine;

public class BugReporterTester : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            BugReporter.Instance.SendSavegameViaEmail();
        }
    }
}
