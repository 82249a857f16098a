/* Stand-in of the window manager's ShowWindow for machines without Windows: there are no
 * windows to show or hide, so it reports that the window was not visible. */
int ShowWindow(void *window, int command)
{
    (void)window;
    (void)command;
    return 0;
}
