/*
 * Appends Unity log messages to log.txt under persistentDataPath. Start writes a header and
 * subscribes to the log event. Each message is buffered with its type, SaveManger's current player
 * and the active scene name. The buffer is flushed to the file when the component is disabled or
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogToFile : MonoBehaviour
{
    string logFilePath;
    /// <summary>
    /// Holds lines until the next flush; each log adds two entries, the message and its stack
    /// trace.
    /// </summary>
    List<string> logMessages = new List<string>();
    void Start()
    {
        // Set the log file path
        logFilePath = Application.persistentDataPath + "/log.txt";

        // Open the log file for appending
        StreamWriter writer = new StreamWriter(logFilePath, true);
        writer.WriteLine("Log file created at: " + System.DateTime.Now.ToString());
        writer.WriteLine("-----------------------------------------------------------");
        writer.Close();

        // Register the log message handler
        Application.logMessageReceived += LogMessageReceived;
    }

    private void OnDestroy()
    {
        // Both disable and destroy unsubscribe and flush. The buffer is cleared after each write,
        // so the second flush adds nothing.
        Application.logMessageReceived -= LogMessageReceived;
        // Write pending messages to the log file
        WriteLogToFile();
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= LogMessageReceived;
        WriteLogToFile();
    }

    // Log message handler
    void LogMessageReceived(string logString, string stackTrace, LogType type)
    {
        // Prepare the log message
        logMessages.Add("[" + type.ToString() + "] " + "Player: " + (SaveManger.saveInstance.curentPlayer).ToString() + ". " + SceneManager.GetActiveScene().name + ". " + logString);

        logMessages.Add(stackTrace);

    }

    void WriteLogToFile()
    {
        using (StreamWriter writer = new StreamWriter(logFilePath, true))
        {
            foreach (string message in logMessages)
            {
                writer.WriteLine(message);
            }
        }

        // Clearing after the write keeps later flushes from repeating lines.
        logMessages.Clear();
    }
}
