// Stand-in for the Electron host window of ElectronNET.API (Electron itself can't be had here).
// It answers the bridge calls the workbench makes: one window, the folder dialog (it picks the
// folder given on its command line, or none), the message box (OK), the app path, and the external
// browser (it prints "openExternal URL" in place of opening one).
// Usage: node main.js PORT [FOLDER]; then start the app with /electronPort=PORT.
const [port, folder] = process.argv.slice(2);
const server = require('http').createServer();
const io = require('socket.io')(server, { serveClient: false });
io.on('connection', socket => {
    socket.on('createBrowserWindow', () => socket.emit('BrowserWindowCreated', 1));
    socket.on('browserWindowSetRepresentedFilename', (id, file) => console.log('representedFilename ' + file));
    socket.on('showOpenDialog', (id, options, guid) => socket.emit('showOpenDialogComplete' + guid, folder ? [encodeURIComponent(folder)] : []));
    socket.on('showMessageBox', (...args) => socket.emit('showMessageBoxComplete' + args[args.length - 1], [0, false]));
    socket.on('appGetAppPath', () => socket.emit('appGetAppPathCompleted', __dirname));
    socket.on('shell-openExternal', url => {
        console.log('openExternal ' + url);
        socket.emit('shell-openExternalCompleted', '');
    });
});
server.listen(Number(port), '127.0.0.1', () => console.log('listening ' + port));
