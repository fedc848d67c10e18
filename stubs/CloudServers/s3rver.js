// Starts s3rver on 127.0.0.1 for LocalClouds: node s3rver.js PORT FOLDER BUCKET.
// The AWS SDK sends PutObject bodies aws-chunked (SigV4 streaming), which s3rver does not read:
// such a body is decoded to its plain bytes before s3rver sees the request.
const { Readable } = require('stream');
const S3rver = require('s3rver');
const [port, directory, bucket] = process.argv.slice(2);
const s3 = new S3rver({ address: '127.0.0.1', port: Number(port), directory, silent: true,
  allowMismatchedSignatures: true, configureBuckets: [{ name: bucket, configs: [] }] });
const callback = s3.callback.bind(s3);
s3.callback = () => {
  const handle = callback();
  return (req, res) => {
    if (!String(req.headers['x-amz-content-sha256']).startsWith('STREAMING')) return handle(req, res);
    const parts = [];
    req.on('data', d => parts.push(d)).on('end', () => {
      const body = Buffer.concat(parts), chunks = [];
      for (let at = 0; ;) {
        const line = body.indexOf('\r\n', at);
        const size = parseInt(body.toString('latin1', at, line).split(';')[0], 16);
        if (!size) break;
        chunks.push(body.subarray(line + 2, line + 2 + size));
        at = line + 2 + size + 2;
      }
      const plain = Readable.from([Buffer.concat(chunks)]);
      const headers = { ...req.headers, 'content-length': String(Buffer.concat(chunks).length) };
      delete headers['content-encoding'];
      Object.assign(plain, { headers, method: req.method, url: req.url, httpVersion: req.httpVersion,
        httpVersionMajor: req.httpVersionMajor, httpVersionMinor: req.httpVersionMinor, socket: req.socket, connection: req.socket });
      handle(plain, res);
    });
  };
};
s3.run();
